/*
 * Start wires the two buttons. Open refills the league, best score, countdown, warp stage and shoe
 * count from GameData each time the panel is shown. OnClickPlay sends a player with league 0 to
 * the placement popup. Otherwise it sends the play request only when enough shoes are held, and
 * the request's callback starts the championship game on the stage chosen in the warp widget.
 */
using UnityEngine;

/// <summary>
/// The championship screen: the player's league, best score and the time left in the term, the
/// warp stage, a play alone (the placement game while not placed, UIPopupChampionshipUnRank) and
/// the party room (UIPopupChampRoomInfo).
/// </summary>
public class UIChampPanel : UIPanelBase
{
	public UILabel lblLeague;
	public UISprite sprLeagueIcon;
	public UILabel lblBestScore;
	public UITimer uiTimer;
	public UIChampionshipStageWarp uiStageWarp;
	public UIStartShoe uiStartShoe;
	public UICustomButton btnPlay;
	public UICustomButton btnParty;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		lblLeague = null;
		sprLeagueIcon = null;
		lblBestScore = null;
		uiTimer = null;
		uiStageWarp = null;
		uiStartShoe = null;
		btnPlay = null;
		btnParty = null;
	}

	protected override void Start()
	{
		base.Start();
		btnPlay.SetDelegateOnClick(OnClickPlay);
		btnParty.SetDelegateOnClick(OnClickParty);
	}

	public void Open()
	{
		base.Open();
		lblLeague.text = UIUtil.GetChampionshipLeagueText(GameData.championshipLeague);
		sprLeagueIcon.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(GameData.championshipLeague);
		lblBestScore.text = Util.GetCommaString((long)GameData.myChampionshipBestScore);
		// The countdown is the stored seconds left minus the seconds since app start, e.g. 3600
		// left and 100 since start gives a 3500 second timer.
		uiTimer.Init(GameData.championshipResetLeftsec - (int)Time.realtimeSinceStartup, null);
		uiStageWarp.Init();
		uiStartShoe.RefreshData("CHAMPIONSHIP");
		btnPlay.SetBtnText(TextDataManager.instance.GetText("TEXT_COMMON_START"));
		btnParty.SetBtnText(TextDataManager.instance.GetText("UI_CHAMPIONSHIP_PARTY"));
	}

	public bool IsEnoughChampionshipShoe()
	{
		return uiStartShoe.IsEnoughShoe();
	}

	private void OnClickPlay(GameObject go)
	{
		if (GameData.championshipLeague == 0)
		{
			UIPopupChampionshipUnRank.instance.Open();
		}
		else if (IsEnoughChampionshipShoe())
		{
			WebServer.instance.SendPlayGame(GameData.curPlaySetting.GetPlaySetting(), GameData.curTeamIndex, "NORMAL", 1, OnCompleteSendPlayGame);
		}
	}

	private void OnCompleteSendPlayGame()
	{
		Lobby.instance.StartChampionshipGame(uiStageWarp.selectedStage, true);
	}

	private void OnClickParty(GameObject go)
	{
		UIPopupChampRoomInfo.instance.Open();
	}
}
