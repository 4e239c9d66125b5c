using UnityEngine;

/// <summary>
/// A model shown in the interface: the Spine model of an object or costume code (Character/code)
/// standing under this object in its idle loop. A new code replaces the model; grey models are
/// drawn without saturation.
/// </summary>
public class UIPreviewBase : MonoBehaviour
{
	public const string IDLE_ANIMATION = "idle";

	public string id { get; private set; }

	protected CharacterAnimation charAni;

	protected virtual void OnDestroy()
	{
		charAni = null;
	}

	public void LoadPreview(string id_p)
	{
		if (charAni == null || id != id_p)
		{
			if (charAni != null)
			{
				Destroy(charAni.gameObject);
			}
			charAni = LoadModel(id_p, transform);
		}
		id = id_p;
		charAni.StartAnimation(IDLE_ANIMATION, true);
	}

	protected CharacterAnimation LoadModel(string id_p, Transform parent_p)
	{
		CharacterAnimation model = ResourceManager.instance.GetCharacterAnimation(id_p);
		model.transform.parent = parent_p;
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
		model.Init();
		return model;
	}

	/// <summary>
	/// value_p is the saturation of a model in colour (1 is its own colours).
	/// </summary>
	public void SetSaturation(bool isGray_p, float value_p)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.material.SetFloat("_Saturation", isGray_p ? 0f : value_p);
		}
	}
}
