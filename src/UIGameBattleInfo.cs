using UnityEngine;

/// <summary>
/// The top of a battle run's HUD: the play time counting up from the start, the player's place
/// and, in a survivor battle, the hearts left.
/// </summary>
public class UIGameBattleInfo : MonoBehaviour
{
	public UILabel lblTime;
	public UILabel lblRank;
	public GameObject objHeart;
	public UISprite[] sprHearts;

	private float startTime;
	private float stopSec;
	private bool isTimer;

	protected virtual void OnDestroy()
	{
		lblTime = null;
		lblRank = null;
		objHeart = null;
		sprHearts = null;
	}

	public void Init()
	{
		isTimer = false;
		stopSec = 0f;
		lblTime.text = "0.00";
		lblRank.text = string.Empty;
		objHeart.SetActive(GamePlay.instance.IsSurvivorMode());
		gameObject.SetActive(false);
	}

	public void Open()
	{
		gameObject.SetActive(true);
		startTime = GamePlay.time;
		isTimer = true;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Refresh()
	{
		if (isTimer)
		{
			lblTime.text = GetLeftSec().ToString("0.00");
		}
	}

	/// <summary>
	/// The seconds played since Open, held from StopTimer on.
	/// </summary>
	public float GetLeftSec()
	{
		return isTimer ? GamePlay.time - startTime : stopSec;
	}

	public void StopTimer()
	{
		stopSec = GetLeftSec();
		isTimer = false;
	}

	/// <summary>
	/// rank_p from 0 for the first place.
	/// </summary>
	public void RefreshRank(int rank_p)
	{
		lblRank.text = TextDataManager.instance.GetText("TEXT_INGAME_RANK_" + (rank_p + 1));
	}

	public void RefreshHeart(int heart_p)
	{
		for (int i = 0; i < sprHearts.Length; ++i)
		{
			sprHearts[i].gameObject.SetActive(i < heart_p);
		}
	}
}
