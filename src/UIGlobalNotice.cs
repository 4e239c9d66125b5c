/*
 * Shows a text notice that slides into place, waits, slides out, closes and then runs an optional
 * callback. Open sets the text and restarts AppearProcess, which starts DisappearProcess by name
 * when it ends. The single instance is loaded lazily and cleared in OnDestroy, so the next access
 * reloads it.
 */
using UnityEngine;
using System.Collections;

public class UIGlobalNotice : UIGlobalBase {
	public delegate void OnComepleteCloseNotice();

	private static UIGlobalNotice _instance;
	public static UIGlobalNotice instance
	{
		get
		{
			if (_instance == null)
			{
				// Reached on first access or after OnDestroy has nulled the field.
				_instance = ResourceManager.instance.LoadResource<UIGlobalNotice>("UIGlobal/UIGlobalNotice");
			}
			return _instance;
		}
	}

	private const float NOTICE_APPEAR_SEC = 0.5f;
	private const float NOTICE_WAIT_SEC = 1.5f;

	public UILabel lblText;

	private OnComepleteCloseNotice onComepleteCloseNotice;

	protected override void OnDestroy() {
		base.OnDestroy();
		_instance = null;
		lblText = null;
	}

	public void Open(string text_p, OnComepleteCloseNotice onComepleteCloseNotice_p = null) {
		Open();
		onComepleteCloseNotice = onComepleteCloseNotice_p;
		lblText.text = text_p;
		// Stopping both animations first means a second Open mid-animation restarts from the
		// slide-in rather than running two coroutines together.
		StopCoroutine("AppearProcess");
		StopCoroutine("DisappearProcess");
		StartCoroutine("AppearProcess");
	}

	private IEnumerator AppearProcess()
	{
		float appearStartTime = Time.time;
		float apeearEndTime = appearStartTime + NOTICE_APPEAR_SEC;

		while (Time.time <= apeearEndTime) {
			// A start of 100 and change of -100 move y from 100 toward 0 over NOTICE_APPEAR_SEC.
			float _value = MathDatas.easeOut(Time.time - appearStartTime, 100, -100, 1.0f, NOTICE_APPEAR_SEC);
			gameObject.transform.localPosition = Vector3.up * _value;
			yield return null;
		}
		gameObject.transform.localPosition = Vector3.zero;

		yield return new WaitForSeconds(NOTICE_WAIT_SEC);

		StartCoroutine("DisappearProcess");
	}

	private IEnumerator DisappearProcess()
	{
		float disappearStartTime = Time.time;
		float disapeearEndTime = disappearStartTime + NOTICE_APPEAR_SEC;

		while (Time.time <= disapeearEndTime) {
			// A start of 0 and change of 100 move y from 0 toward 100 while the notice leaves.
			float _value = MathDatas.easeOut(Time.time - disappearStartTime, 0, 100, 1.0f, NOTICE_APPEAR_SEC);
			gameObject.transform.localPosition = Vector3.up * _value;
			yield return null;
		}
		gameObject.transform.localPosition = Vector3.zero;

		base.Close ();

		// The callback runs only after base.Close.
		if (onComepleteCloseNotice != null)
			onComepleteCloseNotice();
	}

	/// <summary>
	/// The empty override means the base escape handling does not run for this notice.
	/// </summary>
	public override void CloseByEscape() {
	}
}
