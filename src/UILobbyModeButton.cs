using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the main screen's mode buttons (story, championship, special): the button with its
/// name, and the appear animation that slides it up into its place.
/// </summary>
public class UILobbyModeButton : MonoBehaviour
{
	public delegate void OnComplete();

	private const float APPEAR_SEC = 0.3f;
	private const float APPEAR_OFFSET_Y = -200f;

	public UICustomButton btnMode;
	public UILabel lblName;

	private OnComplete onAppear;

	protected void InitButton(string textId_p, UIEventListener.VoidDelegate onClick_p)
	{
		lblName.text = TextDataManager.instance.GetText(textId_p);
		btnMode.SetDelegateOnClick(onClick_p);
	}

	/// <summary>
	/// The button drops out of sight at once and slides in after delay_p; onComplete_p runs once
	/// it is in place.
	/// </summary>
	public void StartAppearProcess(float delay_p, OnComplete onComplete_p)
	{
		onAppear = onComplete_p;
		transform.localPosition = new Vector3(0f, APPEAR_OFFSET_Y, 0f);
		StopCoroutine("AppearProcess");
		StartCoroutine("AppearProcess", delay_p);
	}

	private IEnumerator AppearProcess(float delay_p)
	{
		yield return new WaitForSeconds(delay_p);

		float startTime = Time.time;
		while (Time.time - startTime < APPEAR_SEC)
		{
			transform.localPosition = new Vector3(0f, MathDatas.easeOut(Time.time - startTime, APPEAR_OFFSET_Y, -APPEAR_OFFSET_Y, 1f, APPEAR_SEC), 0f);
			yield return null;
		}
		transform.localPosition = Vector3.zero;

		if (onAppear != null)
		{
			onAppear();
		}
	}
}
