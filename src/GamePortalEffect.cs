using System.Collections;
using UnityEngine;

/// <summary>
/// The portal a character leaves the field by: it opens, takes its target in (the target shrinks
/// away) and closes.
/// </summary>
public class GamePortalEffect : MonoBehaviour
{
	public CharacterAnimation portalAni;

	private FieldObject target;
	private GameTimeObject timeObj = new GameTimeObject();

	void OnDestroy()
	{
		portalAni = null;
		target = null;
	}

	/// <summary>
	/// scale_p: the portal's size against its art.
	/// </summary>
	public void Init(FieldObject target_p, float scale_p)
	{
		target = target_p;
		transform.localScale = GamePlay.vec3One * scale_p;
		portalAni.Init();
	}

	public void StartPortalEffectProcess()
	{
		StartCoroutine(PortalEffectProcess());
	}

	IEnumerator PortalEffectProcess()
	{
		portalAni.StartAnimation("open", false);
		while (portalAni.IsAniEndTime() == false)
		{
			yield return null;
		}

		timeObj.StartTime(0.5f, -1f, 1f);
		while (timeObj.IsEndTime() == false)
		{
			target.transform.localScale = GamePlay.vec3One * timeObj.GetLinearValue();
			yield return null;
		}
		target.SetActive(false);

		portalAni.StartAnimation("close", false);
		while (portalAni.IsAniEndTime() == false)
		{
			yield return null;
		}
		gameObject.SetActive(false);
	}
}
