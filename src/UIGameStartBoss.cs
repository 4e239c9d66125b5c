using System.Collections;
using UnityEngine;

/// <summary>
/// The boss fight's start sign: it shakes in with a shout and goes away after SHOW_SEC.
/// </summary>
public class UIGameStartBoss : MonoBehaviour
{
	public const float SHOW_SEC = 1.5f;

	public UILabel lblStart;

	void OnDestroy()
	{
		lblStart = null;
	}

	public void Open()
	{
		gameObject.SetActive(true);
		lblStart.text = TextDataManager.instance.GetText("TEXT_INGAME_BOSS_START");
		GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_START");
		StopCoroutine("CloseProcess");
		StartCoroutine("CloseProcess");
	}

	IEnumerator CloseProcess()
	{
		yield return new WaitForSeconds(SHOW_SEC);
		gameObject.SetActive(false);
	}
}
