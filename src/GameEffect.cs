using UnityEngine;

/// <summary>
/// A particle effect of the field or the HUD, made from its source (effectSrc) once and then
/// started again and again: StartEffect shows and plays it, for sec_p or until StopEffect.
/// </summary>
public class GameEffect : MonoBehaviour
{
	public GameObject effectSrc;

	private GameObject effectObj;
	private ParticleSystem[] particles;

	void OnDestroy()
	{
		effectSrc = null;
		effectObj = null;
		particles = null;
	}

	/// <summary>
	/// Makes the effect's own copy of its source; it stays hidden until started.
	/// </summary>
	public void InstantiateEffect()
	{
		if (effectObj == null)
		{
			effectObj = (GameObject)Instantiate(effectSrc);
			effectObj.transform.parent = transform;
			effectObj.transform.localPosition = GamePlay.vec3Zero;
			effectObj.transform.localScale = GamePlay.vec3One;
			particles = effectObj.GetComponentsInChildren<ParticleSystem>(true);
		}
		StopEffect();
	}

	/// <summary>
	/// A sec_p of 0 plays until StopEffect.
	/// </summary>
	public void StartEffect(float sec_p = 0f)
	{
		if (effectObj == null)
		{
			InstantiateEffect();
		}
		CancelInvoke("StopEffect");
		gameObject.SetActive(true);
		for (int i = 0; i < particles.Length; ++i)
		{
			particles[i].Play(true);
		}
		if (sec_p > 0f)
		{
			Invoke("StopEffect", sec_p);
		}
	}

	public void StopEffect()
	{
		CancelInvoke("StopEffect");
		if (particles != null)
		{
			for (int i = 0; i < particles.Length; ++i)
			{
				particles[i].Stop(true);
			}
		}
		gameObject.SetActive(false);
	}
}
