/*
 * Holds the sprite and label references for one guild battle reward row; no code here sets their
 * values, and Disable only hides the row.
 */
using UnityEngine;

public class UIContentGuildBattleReward : MonoBehaviour
{
	public UISprite sprBackground = null;
	public UISprite sprTrophy = null;
	public UILabel lblTrophyCount = null;
	public UISprite sprReward = null;
	public UILabel lblReward = null;

	void OnDestroy()
	{
		sprBackground = null;
		sprTrophy = null;
		lblTrophyCount = null;
		sprReward = null;
		lblReward = null;
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
