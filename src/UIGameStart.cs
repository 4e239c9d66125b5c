using System.Collections;
using UnityEngine;

/// <summary>
/// The start of a run: READY, then GO, then onComplete runs and the sign goes away.
/// </summary>
public class UIGameStart : MonoBehaviour
{
	public delegate void OnCompleteStart();

	public UILabel lblStart;

	void OnDestroy()
	{
		lblStart = null;
	}

	public void Init()
	{
		gameObject.SetActive(false);
	}

	public void Open(OnCompleteStart onComplete_p)
	{
		gameObject.SetActive(true);
		StartCoroutine(StartProcess(onComplete_p));
	}

	IEnumerator StartProcess(OnCompleteStart onComplete_p)
	{
		lblStart.text = TextDataManager.instance.GetText("TEXT_INGAME_READY");
		GamePlay.instance.audioManager.PlaySound("SFX_INGAME_COUNT");
		yield return new WaitForSeconds(1f);

		lblStart.text = TextDataManager.instance.GetText("TEXT_INGAME_GO");
		GamePlay.instance.audioManager.PlaySound("SFX_INGAME_COUNT");
		if (onComplete_p != null)
		{
			onComplete_p();
		}
		yield return new WaitForSeconds(0.5f);

		gameObject.SetActive(false);
	}
}
