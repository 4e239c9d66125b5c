using UnityEngine;

/// <summary>
/// A particle effect placed in the interface: the particle systems under it play together.
/// Init hides it; StartEffect shows and plays it, once for playSec or looping until StopEffect.
/// </summary>
public class UIEffect : MonoBehaviour {

	public		float					playSec						= 1.5f;

	private		ParticleSystem[]		particles;

	void						OnDestroy					()								{
		particles							= null;
	}

	public		void			Init						()								{
		particles							= GetComponentsInChildren<ParticleSystem>(true);

		StopEffect							();
	}

	public		void			StartEffect					(bool isLoop_p = false)			{
		if (particles == null) {
			particles						= GetComponentsInChildren<ParticleSystem>(true);
		}

		CancelInvoke						("StopEffect");
		gameObject.SetActive				(true);

		for (int i = 0; i < particles.Length; ++i) {
			particles[i].Play				(true);
		}

		if (isLoop_p == false) {
			Invoke							("StopEffect", playSec);
		}
	}

	/// <summary>
	/// Plays it once under parent_p, placed at localPosition_p with localScale_p.
	/// </summary>
	public		void			StartEffect					(Transform parent_p, Vector3 localPosition_p, Vector3 localScale_p)	{
		transform.parent					= parent_p;
		transform.localPosition				= localPosition_p;
		transform.localScale				= localScale_p;
		StartEffect							();
	}

	public		void			StopEffect					()								{
		CancelInvoke						("StopEffect");

		if (particles != null) {
			for (int i = 0; i < particles.Length; ++i) {
				particles[i].Stop			(true);
			}
		}

		gameObject.SetActive				(false);
	}
}
