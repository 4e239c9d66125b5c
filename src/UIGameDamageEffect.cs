/*
 * Flashes a damage overlay: StartEffect shows the body, and a coroutine sets every sprite's alpha
 * each frame for 0.5 s, then leaves the sprites at alpha 0.
 */
using UnityEngine;
using System.Collections;

public class UIGameDamageEffect : MonoBehaviour {
	public GameObject body;

	float alpha;
	
	GameTimeObject timeObj = new GameTimeObject();

	public UISprite[] sprites;

	void OnDestroy(){
		body = null;

		if (this.sprites != null) {
			for (int i = 0; i < this.sprites.Length; i++) {
				this.sprites[i] = null;
			}
		}
	}

	void Start() {
		// At high-performance resolution, the overlay is scaled by the screen width ratio to the
		// default.
		if(EssentialObjectManager.instance.IsHighPerformanceResolutionWithOption()){
			body.transform.localScale = Vector3.one*Util.GetScreenWidthRateFromDefault();
		}
	}

	public void Init(){
		body.SetActive(false);
	}

	public void StartEffect(){
		StartCoroutine("DamageEffectProcess");
	}

	IEnumerator DamageEffectProcess(){
		body.SetActive(true);
		timeObj.StartTime(0.5f, 100f, 0);

		while(!timeObj.IsEndTime()){
			for (int i = 0; i < this.sprites.Length; i++) {
				// Alpha is the absolute value of a sine, so it stays between 0 and 1 while the
				// timer's linear value shifts the phase.
				this.sprites[i].alpha = MathDatas.Abs( MathDatas.Sin(80f + timeObj.GetLinearValue()) );
			}
			yield return null;
		}
		for (int i = 0; i < this.sprites.Length; i++)
		{
			this.sprites[i].alpha = 0;
		}
	}

}
