using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// A Spine character or effect: starts its animations by name and tells when the one started
/// last has played through once. The skeleton runs on the engine's clock.
/// </summary>
public class CharacterAnimation : MonoBehaviour
{
	public SkeletonAnimation skelAni;
	// A model boss's parts and their clips, which only the boss prefabs hold.
	[System.NonSerialized]
	public GameObject[] bossBodys = new GameObject[0];
	[System.NonSerialized]
	public Animation[] bossBodysAni = new Animation[0];

	private string lastAniName = string.Empty;
	private float aniStartTime;

	public void Init()
	{
		skelAni.timeScale = 1f;
		aniStartTime = Time.time;
	}

	public void StartAnimation(string aniName_p, bool isLoop_p = true, float timeScale_p = 1f)
	{
		skelAni.loop = isLoop_p;
		skelAni.timeScale = timeScale_p;
		skelAni.AnimationName = aniName_p;
		lastAniName = aniName_p;
		aniStartTime = Time.time;
	}

	/// <summary>
	/// A boss made of model parts (bossBodys) plays aniName_p on each part's clips; the skeleton
	/// keeps the name and the time, so IsAniEndTime goes on telling the end.
	/// </summary>
	public void StartAnimation_No_Spine(string aniName_p, bool isLoop_p = true, float timeScale_p = 1f)
	{
		for (int i = 0; i < bossBodysAni.Length; i++)
		{
			bossBodysAni[i].Play(aniName_p);
		}
		StartAnimation(aniName_p, isLoop_p, timeScale_p);
	}

	public void SetSortingOrder(int order_p)
	{
		skelAni.GetComponent<MeshRenderer>().sortingOrder = order_p;
	}

	/// <summary>
	/// True once the last animation has played through once; a looping one passed isLoopEnd_p
	/// false ends with the pass under way (on the frame before it starts again). A time scale of
	/// 0 holds it.
	/// </summary>
	public bool IsAniEndTime(bool isLoopEnd_p = true)
	{
		float time = (Time.time - aniStartTime) * skelAni.timeScale;
		if (skelAni.loop && !isLoopEnd_p)
		{
			time = time % skelAni.animationDuration + Time.deltaTime * skelAni.timeScale;
		}
		return time >= skelAni.animationDuration;
	}

	public string GetLastAnimationName()
	{
		return lastAniName;
	}

	public SkeletonAnimation GetNowSkelAni()
	{
		return skelAni;
	}

	public Bone GetBone(string boneName_p)
	{
		return skelAni.skeleton.FindBone(boneName_p);
	}
}
