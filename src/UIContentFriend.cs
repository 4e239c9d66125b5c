/*
 * Draws one user row in a ranked list, with RecordType choosing which league and score to show and
 * whether a gift button or a rank number appears. RefreshData stores the user and fills face,
 * level, names, league, score and colours. Tapping the face asks the web server for user detail
 * and opens the profile popup on completion. Tapping gift sends a game message through the web
 * server; on success the friend popup refreshes and the same message goes through KakaoManager
 * behind a loading indicator. Every handler reads the userData set by RefreshData.
 */
using UnityEngine;

public class UIContentFriend : UIContentBase
{
	public enum RecordType
	{
		LEAGUE = 0,
		SEASON1 = 1,
		SEASON2 = 2,
		/// <summary>
		/// With no explicit value, TOP100 follows SEASON2 and equals 3.
		/// </summary>
		TOP100
	}
	
	public UISprite sprBackground = null;
	public UISprite sprBackground2 = null;
	public UIFace uiFace = null;
	public UICustomButton btnFace = null;
	public UILabel lblLevel = null;
	public UILabel lblUserName = null;
	public UILabel lblGuild = null;
	public UISprite sprChampionshipLeague = null;
	public UILabel lblChampionshipLeague = null;
	public UILabel lblScore = null;
	public UICustomButton btnGift = null;
	public UILabel lblRanking = null;

	/// <summary>
	/// User from the last RefreshData; the handlers and RefreshGiftButton all read it.
	/// </summary>
	private GameUserData userData = null;

	void OnDestroy()
	{
		sprBackground = null;
		sprBackground2 = null;
		lblLevel = null;
		lblUserName = null;
		lblGuild = null;
		sprChampionshipLeague = null;
		lblChampionshipLeague = null;
		lblScore = null;
		btnGift = null;
		lblRanking = null;
		
		btnFace = null;
		uiFace = null;
	}

	// Use this for initialization
	void Start ()
	{
		btnFace.SetDelegateOnClick(OnClickFace);
		btnGift.SetDelegateOnClick(OnClickGift);

		btnGift.SetPlaySound("SFX_COMMON_SEND");
	}
	
	void OnClickFace(GameObject go)
	{
		if (userData != null)
		{
			WebServer.instance.SendRequestUserDetail("CHAMPIONSHIP", userData.userID, OnCompleteRequestUserDetail);
		}
	}

	void OnClickGift(GameObject go)
	{
		// Sending needs a user with a non-empty id; otherwise nothing is sent.
		if(userData == null || string.IsNullOrEmpty(userData.userID) == true)
			return;
		
		WebServer.instance.SendGameMessage(userData.userID, "FRIEND", OnSendGameMessage);
	}

	/// <summary>
	/// Runs when the web server finishes sending; the loading indicator shown here stays up until
	/// the overload taking a KakaoResult hides it.
	/// </summary>
	void OnSendGameMessage()
	{
		UIPopupFriend.instance.RefreshAfterSendGameMessage();

		SystemPopupManager.instance.ShowLoading(true);

		KakaoManager.instance.SendGameMessage(userData.userID, OnSendGameMessage);
	}

	void OnSendGameMessage(KakaoResult result_p, string msg_p, string description_p)
	{
		SystemPopupManager.instance.HideLoading();
	}

	void OnCompleteRequestUserDetail()
	{
		UIPopupUserProfile.instance.Open(GameData.userDetailType, GameData.userDetailData);
	}
	
	public void RefreshData(RecordType type_p, GameUserData data_p, int ranking_p)
	{
		gameObject.SetActive(true);

		userData = data_p;

		// data_p must not be null; unlike some other rows, there is no hide-on-null branch.
		uiFace.SetData(data_p.photoUrl, false);
		// For example, a user level of 12 shows as "Rank.12".
		lblLevel.text = string.Format("Rank.{0}", data_p.userLevel);
		lblUserName.text = data_p.nickName;
		lblGuild.text = data_p.GetGuildName();

		// SEASON1 reads season slot 0 and SEASON2 slot 1; the score is blank unless it is
		// positive.
		if(type_p == RecordType.SEASON1)
		{
			float score = data_p.GetSeasonScore(0);
			int league = data_p.GetSeasonLeague(0);
			
			sprChampionshipLeague.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(league);
			lblChampionshipLeague.text = UIUtil.GetChampionshipLeagueText(league);
			if(score > 0)
			{
				lblScore.text = Util.GetCommaString(score);
			}
			else
			{
				lblScore.text = string.Empty;
			}
		}
		else if(type_p == RecordType.SEASON2)
		{
			float score = data_p.GetSeasonScore(1);
			int league = data_p.GetSeasonLeague(1);
			
			sprChampionshipLeague.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(league);
			lblChampionshipLeague.text = UIUtil.GetChampionshipLeagueText(league);
			if(score > 0)
			{
				lblScore.text = Util.GetCommaString(score);
			}
			else
			{
				lblScore.text = string.Empty;
			}
		}
		else
		{
			// LEAGUE and TOP100 use the current league; the score is blanked when the league is 0
			// or less, even if a score exists.
			sprChampionshipLeague.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(data_p.league);
			lblChampionshipLeague.text = UIUtil.GetChampionshipLeagueText(data_p.league);
			if (data_p.league > 0)
			{
				lblScore.text = Util.GetCommaString(data_p.score);
			}
			else
			{
				lblScore.text = string.Empty;
			}
		}
		
		// Only LEAGUE rows offer gifts and hide the rank label, though ranking_p still picks their
		// colours below.
		if (type_p == RecordType.LEAGUE)
		{
			RefreshGiftButton();
			lblRanking.gameObject.SetActive(false);
		}
		else
		{
			btnGift.gameObject.SetActive(false);
			lblRanking.gameObject.SetActive(true);
			
			lblRanking.text = ranking_p.ToString();
		}
		
		// Ranks 1 to 3 take the first colour of each pair; TOP100 uses its own pair of palettes.
		if (type_p == RecordType.TOP100)
		{
			sprBackground.color = Util.HexToColor(ranking_p < 4 ? "ef8add" : "f975b0");
			sprBackground2.color = Util.HexToColor(ranking_p < 4 ? "df7ccd" : "e16a9f");
			lblRanking.color = Util.HexToColor(ranking_p < 4 ? "f793f6" : "ee93bc");
		}
		else
		{
			sprBackground.color = Util.HexToColor(ranking_p < 4 ? "56b1e6" : "4e8be7");
			sprBackground2.color = Util.HexToColor(ranking_p < 4 ? "43a2da" : "4276c5");
			lblRanking.color = Util.HexToColor(ranking_p < 4 ? "54ccf8" : "5d90e3");
		}
	}
	
	/// <summary>
	/// Public so the button can be re-evaluated after a send; it needs userData to be set, and it
	/// both hides and disables the button when sending is not possible.
	/// </summary>
	public void RefreshGiftButton()
	{
		bool possible = GameData.IsPossibleSendMessageFriend(userData.userID);
		
		btnGift.gameObject.SetActive(possible);
		btnGift.enabled = possible;
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
