/// <summary>
/// The main screen's story button: it opens the story at the stage played last (or where the
/// story screen chooses when none was).
/// </summary>
public class UILobbyButtonStory : UILobbyModeButton
{
	public delegate void OnClickStory(string stageID_p);

	public void Init(OnClickStory onClick_p)
	{
		InitButton("UI_LOBBY_STORY", go => onClick_p(GameData.lastPlayedStoryData != null ? GameData.lastPlayedStoryData.id : string.Empty));
	}
}
