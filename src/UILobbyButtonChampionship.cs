using UnityEngine;

/// <summary>
/// The main screen's championship button with the player's league. At login (isInit_p) the
/// league standings are asked for first.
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
			WebServer.instance.SendRefreshTermRecord(RefreshLeague);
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

	private void RefreshLeague()
	{
		sprLeague.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(GameData.championshipLeague);
		lblLeague.text = UIUtil.GetChampionshipLeagueText(GameData.championshipLeague);
	}
}
