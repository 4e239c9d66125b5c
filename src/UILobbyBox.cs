using UnityEngine;

/// <summary>
/// The best-box tickets the player holds, shown beside the championship button while there are
/// any.
/// </summary>
public class UILobbyBox : MonoBehaviour
{
	public GameObject objBox;
	public UILabel lblCount;

	public void RefreshBox()
	{
		objBox.SetActive(GameData.bestboxticket > 0);
		lblCount.text = GameData.bestboxticket.ToString();
	}
}
