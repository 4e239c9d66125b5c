using UnityEngine;

/// <summary>
/// The special mode's battle screen: today's battle, the tickets left and the start, which asks
/// for the paid play once the tickets are spent (UIPopupSpecialTicket).
/// </summary>
public class UIBattlePanel : UIPanelBase
{
	public UILabel lblTitle;
	public UILabel lblBattle;
	public UILabel lblTicket;
	public UICustomButton btnStart;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		lblTitle = null;
		lblBattle = null;
		lblTicket = null;
		btnStart = null;
	}

	protected override void Start()
	{
		base.Start();
		btnStart.SetDelegateOnClick(OnClickStart);
	}

	public void Open()
	{
		base.Open();
		lblTitle.text = TextDataManager.instance.GetText("UI_SPECIAL_BATTLE");
		lblBattle.text = GameData.todayBattleList.Count > 0 ? TextDataManager.instance.GetText("TEXT_BATTLE_TYPE_" + GameData.todayBattleList[0].battleType) : string.Empty;
		lblTicket.text = string.Format("{0}/{1}", GameData.specialTicket, GameData.maximumSpecialTicket);
		btnStart.SetBtnText(TextDataManager.instance.GetText("TEXT_COMMON_START"));
	}

	private void OnClickStart(GameObject go)
	{
		// -1 tickets: no limit.
		if (GameData.specialTicket == 0)
		{
			UIPopupSpecialTicket.instance.Open();
		}
		else
		{
			StartGame();
		}
	}

	/// <summary>
	/// The play is told (its ticket or paid play), then the battle is a match on the Lobby server: a
	/// room of today's battle type, which the server fills with players, and its start
	/// (Lobby.StartBattleGame once the room plays).
	/// </summary>
	public void StartGame()
	{
		WebServer.instance.SendPlayGame(GameData.curPlaySetting.GetPlaySetting(), GameData.curTeamIndex, GamePlay.BATTLE_MODE, GamePlay.PLAY_SQ, () =>
			WebServer.instance.SendFindLobbyServer(GameData.todayBattleList[0].battleType, "-1", () => {
				SocketManager.instance.RequestConnectLobby();
				SocketManager.instance.RequestStartMatch(null);
			}));
	}
}
