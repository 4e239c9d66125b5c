using UnityEngine;

/// <summary>
/// The player's face, name and rank on the main screen.
/// </summary>
public class UILobbyUserInfo : MonoBehaviour
{
	public UIFace uiFace;
	public UILabel lblName;
	public UILabel lblLevel;

	public void RefreshData()
	{
		uiFace.SetData(GameData.myPhotoURL, false);
		lblName.text = GameData.nickname;
		lblLevel.text = string.Format("Rank.{0}", GameData.level);
	}
}
