using UnityEngine;

/// <summary>
/// A battle result row's character, loaded by its code, playing the place's feeling.
/// </summary>
public class UIPreviewBattleResult : MonoBehaviour
{
	private const string ANIMATION_DEFAULT = "front_idle";

	public Transform modelRoot;

	private string modelName;
	private CharacterAnimation model;

	void OnDestroy()
	{
		modelRoot = null;
		model = null;
	}

	public void LoadPreview(string modelName_p)
	{
		if (modelName == modelName_p)
			return;

		modelName = modelName_p;
		if (model != null)
		{
			Destroy(model.gameObject);
		}
		model = ResourceManager.instance.GetCharacterAnimation(modelName);
		model.transform.parent = modelRoot;
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// The model's renderers (the hidden ones too when isIncludeInactive_p) draw at order_p.
	/// </summary>
	public void SetSortingOrder(int order_p, bool isIncludeInactive_p)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(isIncludeInactive_p))
			renderer.sortingOrder = order_p;
	}

	public void StartAnimation(string aniName_p)
	{
		model.StartAnimation(aniName_p, false);
	}

	public void StartDefaultAnimation()
	{
		model.StartAnimation(ANIMATION_DEFAULT);
	}
}
