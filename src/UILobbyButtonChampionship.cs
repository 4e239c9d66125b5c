using UnityEngine;

/// <summary>
/// The main screen's championship button with the player's league. At login (isInit_p) the
/// league standings are asked for first; a last league's result that they tell, with its reward,
/// opens UIPopupLastLeague over the lobby.
/// </summary>
public class UILobbyButtonChampionship : UILobbyModeButton
{
	public UISprite sprLeague;
	public UILabel lblLeague;
	public Animator animatorLeague;

	public void Init(bool isInit_p, OnComplete onClick_p)
	{
		InitButton("UI_LOBBY_CHAMPIONSHIP", go => onClick_p());

		if (isInit_p)
		{
			WebServer.instance.SendRefreshTermRecord(OnRefreshTermRecord);
		}
		else
		{
			RefreshLeague();
		}
	}

	/// <summary>
	/// After the last league's result: the new league shows with its change animation.
	/// </summary>
	public void StartChangeLeagueAnimation()
	{
		RefreshLeague();
		animatorLeague.Play("UILobby_League_Change");
	}

	private void OnRefreshTermRecord()
	{
		RefreshLeague();
		if (string.IsNullOrEmpty(GameData.championshipTierResult) == false)
		{
			Lobby.instance.RefreshMenuDatas();
			UIPopupLastLeague.instance.Open(GameData.championshipLastLeagueUserDatas, GameData.championshipLastLeagueFriendDatas, GameData.championshipTierResult);
			GameData.championshipTierResult = null;
		}
	}

	private void RefreshLeague()
	{
		sprLeague.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(GameData.championshipLeague);
		lblLeague.text = UIUtil.GetChampionshipLeagueText(GameData.championshipLeague);
	}
}
