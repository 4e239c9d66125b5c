/*
 * Animates a title screen: three renderers scroll at different speeds through one shared property
 * block, while a coroutine plays a character intro and then loops a running motion. Start sets
 * each renderer's fixed start and height values once, records the character's placed local
 * position as the intro target, and launches the coroutine. Update advances each scroll value
 * every frame and wraps it back under 1 so the shader offset stays bounded.
 */
using System.Collections;
using UnityEngine;

public class TitleAnimationController : MonoBehaviour{

	/// <summary>
	/// Stays null until Start, and Update checks it so no scroll values are written before the
	/// renderers have been set up.
	/// </summary>
	MaterialPropertyBlock mpb;

	public Renderer bgRenderer;
	public Renderer fogRenderer1;
	public Renderer fogRenderer2;

	float scroll;
	float fogScroll1;
	float fogScroll2;
	float startRunTime;

	public GameObject characterObj;
	public GameObject openUI;

	Vector3 charPos;

	void Start(){
		mpb = new MaterialPropertyBlock ();

		bgRenderer.GetPropertyBlock (mpb);
		mpb.SetFloat ("_Start", 0.6f);
		mpb.SetFloat ("_Height", 0.4f);
		bgRenderer.SetPropertyBlock (mpb);

		fogRenderer1.GetPropertyBlock (mpb);
		mpb.SetFloat ("_Start", 0.0f);
		mpb.SetFloat ("_Height", 0.2f);
		fogRenderer1.SetPropertyBlock (mpb);

		fogRenderer2.GetPropertyBlock (mpb);
		mpb.SetFloat ("_Start", 0.0f);
		mpb.SetFloat ("_Height", 0.2f);
		fogRenderer2.SetPropertyBlock (mpb);

		// Saved before the coroutine moves the character offscreen; the jump ends at this position
		// and the run loop sways around it.
		charPos = characterObj.transform.localPosition;
		StartCoroutine (CharacterProcess ());
	}

	void Update(){
		if (mpb != null) {
			scroll += Time.deltaTime;
			// The fog layers move 1.5 and 2.3 times as fast as the background. For example, after
			// 0.5 s scroll is 0.5, fogScroll1 is 0.75, and fogScroll2 is 1.15, which wraps to
			// 0.15.
			fogScroll1 += Time.deltaTime * 1.5f;
			fogScroll2 += Time.deltaTime * 2.3f;

			if (scroll > 1.0f) {
				scroll -= 1.0f;
			}
			if (fogScroll1 > 1.0f) {
				fogScroll1 -= 1.0f;
			}
			if (fogScroll2 > 1.0f) {
				fogScroll2 -= 1.0f;
			}

			bgRenderer.GetPropertyBlock (mpb);
			mpb.SetFloat ("_Scroll", scroll);
			bgRenderer.SetPropertyBlock (mpb);

			fogRenderer1.GetPropertyBlock (mpb);
			mpb.SetFloat ("_Scroll", fogScroll1);
			fogRenderer1.SetPropertyBlock (mpb);

			fogRenderer2.GetPropertyBlock (mpb);
			mpb.SetFloat ("_Scroll", fogScroll2);
			fogRenderer2.SetPropertyBlock (mpb);
		}
	}

	IEnumerator CharacterProcess(){
		Vector3 pos = new Vector3 (-25.0f, -6.41f, 0);
		characterObj.transform.localPosition = pos;
		characterObj.transform.localScale = Vector3.one * 3.26f;

		// The character waits 2.4 s at x = -25 and scale 3.26 before running in.
		yield return new WaitForSeconds (2.4f);

		// Run
		float totalSec = 0.45f;
		float startTime = Time.time;
		float endTime = startTime + totalSec;
		while (Time.time < endTime) {
			pos.x = MathDatas.easeIn(Time.time - startTime, -25f, 16.54f, 1.0f, totalSec);

			characterObj.transform.localPosition = pos;
			yield return null;
		}

		// Jump
		yield return new WaitForSeconds (0.15f);
		totalSec = 0.95f;
		startTime = Time.time;
		endTime = startTime + totalSec;
		// The jump starts wherever the run ended. It blends toward charPos by rate while the scale
		// shrinks from 3.26 toward 1; for example, a rate of 0.5 gives a scale of 3.26 - 1.13 =
		// 2.13.
		Vector3 startPos = characterObj.transform.localPosition;
		while (Time.time < endTime) {
			float rate = MathDatas.easeIn(Time.time - startTime, 0.0f, 1.0f, 0.0f, totalSec);
			float scale = 3.26f - 2.26f * rate;

			characterObj.transform.localScale = Vector3.one * scale;

			pos = startPos + (charPos - startPos) * rate;
			characterObj.transform.localPosition = pos;
			yield return null;
		}

		// The loop can end before rate reaches exactly 1, so the final scale and position are set
		// explicitly.
		characterObj.transform.localScale = Vector3.one;
		characterObj.transform.localPosition = charPos;
		yield return null;

		// Loop Run
		startRunTime = Time.time;
		while (true) {
			if(characterObj != null){
				// The Sin results are scaled by 0.45 for the sideways sway and by 0.04 around a
				// base scale of 0.98, each at its own frequency.
				pos = new Vector3(MathDatas.Sin((Time.time - startRunTime) * 50.0f) * 0.45f, 0, 0);
				float scale = 0.98f + MathDatas.Sin((Time.time - startRunTime) * 80f) * 0.04f;

				characterObj.transform.localPosition = charPos + pos;
				characterObj.transform.localScale = Vector3.one * scale;
			}
			yield return null;
		}
	}
}
