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
			charAni = ResourceManager.instance.GetCharacterAnimation(id_p);
			charAni.transform.parent = transform;
			charAni.transform.localPosition = Vector3.zero;
			charAni.transform.localScale = Vector3.one;
			charAni.Init();
		}
		id = id_p;
		charAni.StartAnimation(IDLE_ANIMATION, true);
	}

	/// <summary>
	/// value_p is the saturation of a model in colour (1 is its own colours).
	/// </summary>
	public void SetSaturation(bool isGray_p, float value_p)
	{
		SetMaterialFloat("_Saturation", isGray_p ? 0f : value_p);
	}

	protected Renderer[] GetRenderers()
	{
		return charAni != null ? charAni.GetComponentsInChildren<Renderer>(true) : new Renderer[0];
	}

	protected void SetMaterialFloat(string name_p, float value_p)
	{
		foreach (Renderer renderer in GetRenderers())
		{
			renderer.material.SetFloat(name_p, value_p);
		}
	}
}
