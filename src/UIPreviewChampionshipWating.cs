using Spine.Unity;
using UnityEngine;

/// <summary>
/// The model a championship room slot shows for one code (character, ride, pet or capsule),
/// loaded from Resources (Preview/ and the code); id is the code shown.
/// </summary>
public class UIPreviewChampionshipWating : MonoBehaviour
{
	private const string IDLE_ANIMATION = "front_idle";

	public string id;

	private SkeletonAnimation skeletonAnimation;

	void OnDestroy()
	{
		skeletonAnimation = null;
	}

	/// <summary>
	/// isAnimation_p: the model plays its idle animation.
	/// </summary>
	public void LoadPreview(string id_p, bool isAnimation_p)
	{
		Disable();
		id = id_p;
		if (string.IsNullOrEmpty(id_p))
		{
			return;
		}
		gameObject.SetActive(true);
		skeletonAnimation = ResourceManager.instance.GetAssetResource<SkeletonAnimation>("Preview/" + id_p, false);
		skeletonAnimation.transform.parent = transform;
		skeletonAnimation.transform.localPosition = Vector3.zero;
		skeletonAnimation.transform.localScale = Vector3.one;
		if (isAnimation_p)
		{
			StartAnimation(IDLE_ANIMATION, true);
		}
	}

	public void SetSortingOrder(int sortingOrder_p, bool includeInactive_p)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(includeInactive_p))
		{
			renderer.sortingOrder = sortingOrder_p;
		}
	}

	public void StartAnimation(string aniName_p, bool isLoop_p)
	{
		if (skeletonAnimation != null)
		{
			skeletonAnimation.AnimationName = aniName_p;
			skeletonAnimation.loop = isLoop_p;
		}
	}

	public void Disable()
	{
		if (skeletonAnimation != null)
		{
			Destroy(skeletonAnimation.gameObject);
			skeletonAnimation = null;
		}
		gameObject.SetActive(false);
	}
}
