/// <summary>
/// The main screen's special mode button with the player's tickets. At login (isInit_p) the
/// special mode's data is asked for first.
/// </summary>
public class UILobbyButtonSpecial : UILobbyModeButton
{
	public UILabel lblTicket;

	public void Init(bool isInit_p, OnComplete onClick_p)
	{
		InitButton("UI_LOBBY_SPECIAL", go => onClick_p());

		if (isInit_p)
		{
			WebServer.instance.SendSpecialModeDatas(RefreshTicket);
		}
		else
		{
			RefreshTicket();
		}
	}

	private void RefreshTicket()
	{
		lblTicket.text = string.Format("{0}/{1}", GameData.specialTicket, GameData.maximumSpecialTicket);
	}
}
