/*
 * Runs a special-mode panel with a battle button, a theme button, a coming-soon block and a ticket
 * counter. Open fills the texts and the ticket count, then either plays the appear animation or
 * snaps everything into its final layout. The AppearProcess coroutine grows the theme button,
 * slides the battle button and coming-soon block out to x = ±350, then flips both buttons. The
 * skip button, the only thing that shows it, calls RefreshButtonsImmediate, which stops that
 * coroutine and applies the same end state at once.
 */
using UnityEngine;
using System.Collections;

public class UISpecialPanel : UIPanelBase
{
	public UILabel lblTitle;

	public GameObject objComingSoon;
	public UILabel lblComingSoon;
	public UILabel lblComingSoon2;
	public UILabel lblComingSoon3;

	public UILabel lblTicketText;
	public UILabel lblTicketDesc;
	public UILabel lblTicket;
	public UICustomButton btnTicket;

	public UISpecialButtonBattle uiBattle;
	public UISpecialButtonThema uiThema;

	public UICustomButton btnSkip;

	/// <summary>
	/// Timing state for AppearProcess, reset at the start of each of its two phases.
	/// </summary>
	private float totalSec;
	private float startTime;
	private float endTime;
	private float timeRate;

	protected override void Start()
	{
		base.Start();

		btnTicket.SetDelegateOnClick(OnClickTicket);
		btnSkip.SetDelegateOnClick(OnClickSkip);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void RefreshPanel()
	{
		base.RefreshPanel();

		RefreshButtonsImmediate();
		RefreshTicket();
	}

	private void OnClickTicket(GameObject go)
	{
	}

	private void OnClickSkip(GameObject go)
	{
		RefreshButtonsImmediate();
	}
	
	public void Open()
	{
		base.Open();

		btnTicket.gameObject.SetActive(false);
		btnSkip.gameObject.SetActive(false);

		RefreshTextDatas();
		RefreshTicket();

		// Clearing the flag here makes the animation play only on the first Open after something
		// sets it again.
		if(GameData.isShowSpecialPanelAnimation == true)
		{
			GameData.isShowSpecialPanelAnimation = false;
			StartAppearAnimation();
		}
		else
		{
			RefreshButtonsImmediate();
		}
	}

	private void RefreshTextDatas()
	{
		lblTitle.text = TextDataManager.instance.GetText("UI_SPECIAL_TITLE");
		
		lblComingSoon.text = TextDataManager.instance.GetText("UI_SPECIAL_COMING_SOON");
		lblComingSoon2.text = TextDataManager.instance.GetText("UI_SPECIAL_COMING_SOON2");
		lblComingSoon3.text = TextDataManager.instance.GetText("UI_SPECIAL_COMING_SOON3");

		lblTicketText.text = TextDataManager.instance.GetText("UI_SPECIAL_TICKET");
		lblTicketDesc.text = TextDataManager.instance.GetText("UI_SPECIAL_TICKET_DESC");
	}

	private void RefreshTicket()
	{
		// For example, 3 tickets with a maximum of 5 shows "3/5".
		lblTicket.text = string.Format("{0}/{1}", GameData.specialTicket, GameData.maximumSpecialTicket);
	}

	private void RefreshButtonsImmediate()
	{
		// Stopped by name to match StartAppearAnimation, so a running animation cannot later
		// overwrite the positions snapped below.
		StopCoroutine("AppearProcess");

		uiBattle.gameObject.SetActive(true);
		uiBattle.StopFlip();
		uiBattle.transform.localPosition = new Vector3(-350.0f, 0.0f, 0.0f);

		// The theme button is not reactivated because the animation only scales it and never hides
		// it.
		uiThema.StopFlip();
		uiThema.transform.localScale = Vector3.one;

		objComingSoon.gameObject.SetActive(true);
		objComingSoon.transform.localPosition = new Vector3(350.0f, 0.0f, 0.0f);

		btnSkip.gameObject.SetActive(false);

		uiBattle.RefreshData();
		uiThema.RefreshData();
	}

	private void StartAppearAnimation()
	{
		StopCoroutine("AppearProcess");
		StartCoroutine("AppearProcess");
	}

	private IEnumerator AppearProcess()
	{
		btnSkip.gameObject.SetActive(true);

		uiBattle.SetCover(true);
		uiThema.SetCover(true);
		uiBattle.gameObject.SetActive(false);
		uiThema.transform.localScale = Vector3.one * 0.5f;
		objComingSoon.gameObject.SetActive(false);

		Lobby.instance.audioManager.PlaySound("SFX_INGAME_SPECIAL_MAIN");

		// thema zooming
		totalSec = 0.5f;
		startTime = Time.time;
		endTime = startTime + totalSec;
		// The last frame inside the loop can end with a rate below 1, so each phase writes its
		// exact end values after the loop.
		while(Time.time <= endTime)
		{
			timeRate = MathDatas.easeIn(Time.time - startTime, 0.0f, 1.0f, 2.0f, totalSec);
			// Mathf.Lerp clamps the rate to 0..1, so the scale stays between 0.5 and 1; a rate of
			// 0.5 gives 0.75.
			uiThema.transform.localScale = Vector3.one * Mathf.Lerp(0.5f, 1.0f, timeRate);
			yield return null;
		}

		// two buttons move
		uiThema.transform.localScale = Vector3.one;
		uiBattle.gameObject.SetActive(true);
		objComingSoon.gameObject.SetActive(true);

		totalSec = 0.25f;
		startTime = Time.time;
		endTime = startTime + totalSec;
		while(Time.time <= endTime)
		{
			timeRate = MathDatas.easeIn(Time.time - startTime, 0.0f, 1.0f, 2.0f, totalSec);
			// Both start at the centre and move apart symmetrically; at a rate of 0.5 the battle
			// button sits at x = -175 and the coming-soon block at x = 175.
			uiBattle.transform.localPosition = new Vector3(Mathf.Lerp(0.0f, -350.0f, timeRate), 0.0f, 0.0f);
			objComingSoon.transform.localPosition = new Vector3(Mathf.Lerp(0.0f, 350.0f, timeRate), 0.0f, 0.0f);
			yield return null;
		}

		uiBattle.transform.localPosition = new Vector3(-350.0f, 0.0f, 0.0f);
		objComingSoon.transform.localPosition = new Vector3(350.0f, 0.0f, 0.0f);
		uiBattle.RefreshData();
		uiThema.RefreshData();
				
		// battle flip
		uiBattle.StartFlip(null);

		// Staggers the two flips by 0.15 seconds.
		yield return new WaitForSeconds(0.15f);

		// thema flip
		uiThema.StartFlip(OnCompleteAllFlip);
	}

	/// <summary>
	/// Only the theme flip is given this callback, so the skip button stays visible until the later
	/// of the two flips ends.
	/// </summary>
	private void OnCompleteAllFlip()
	{
		btnSkip.gameObject.SetActive(false);
	}
}
