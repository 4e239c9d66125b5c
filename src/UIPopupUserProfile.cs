using UnityEngine;

/// <summary>
/// Another player's profile, as a user detail request gave it: face, name, rank, guild, league
/// and score.
/// </summary>
public class UIPopupUserProfile : UIPopupBase
{
	private static UIPopupUserProfile _instance;

	public static UIPopupUserProfile instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupUserProfile>("UIPopup/UIPopupUserProfile");
			}
			return _instance;
		}
	}

	public UIFace uiFace;
	public UILabel lblName;
	public UILabel lblLevel;
	public UILabel lblGuild;
	public UISprite sprLeague;
	public UILabel lblLeague;
	public UILabel lblScore;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	/// <summary>
	/// infoType_p is the kind of detail asked for ("CHAMPIONSHIP": the league and its score).
	/// </summary>
	public void Open(string infoType_p, GameUserData data_p)
	{
		base.Open();

		uiFace.SetData(data_p.photoUrl, false);
		lblName.text = data_p.nickName;
		lblLevel.text = string.Format("Rank.{0}", data_p.userLevel);
		lblGuild.text = data_p.GetGuildName();
		sprLeague.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(data_p.league);
		lblLeague.text = UIUtil.GetChampionshipLeagueText(data_p.league);
		lblScore.text = Util.GetCommaString((long)data_p.score);
	}
}
