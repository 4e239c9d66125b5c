using UnityEngine;

/// <summary>
/// A battle result row's character, loaded by its code, playing the place's feeling.
/// </summary>
public class UIPreviewBattleResult : UIPreviewBase
{
	private const string ANIMATION_DEFAULT = "front_idle";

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
		charAni.StartAnimation(aniName_p, false);
	}

	public void StartDefaultAnimation()
	{
		charAni.StartAnimation(ANIMATION_DEFAULT);
	}
}
