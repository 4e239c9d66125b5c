/// <summary>
/// Holds one guild member from P_GuildMemberData. The user ID comes in separately, because
/// GuildData passes the key of the guild's member dictionary. The grade text is converted once, in
/// the constructor, into the GRADE_ numbers. A null grade matches no case of the switch, just like
/// an unknown one, so it becomes 0. That value equals none of the constants, so GuildData never
/// takes such a member for the master.
/// </summary>
public class GuildMemberData
{
	public const int GRADE_MEMBER = 1;
	public const int GRADE_MANAGER = 2;
	public const int GRADE_MASTER = 3;

	string _userID;
	string _userName;
	string _photoUrl;
	int _grade;
	int _gxp;
	int _guildGold;
	int _donationCard;

	public GuildMemberData(string userID_p, P_GuildMemberData data_p)
	{
		_userID = userID_p;
		_userName = data_p.nickname;
		_photoUrl = data_p.picture;
		_grade = ConvertGrade(data_p.memberGrade);
		_gxp = data_p.gxp;
		_guildGold = data_p.guildGold;
		_donationCard = data_p.donationCard;
	}

	public string userID {
		get { return _userID; }
	}
	public string userName {
		get { return _userName; }
	}
	public string photoUrl {
		get { return _photoUrl; }
	}
	public int grade {
		get { return _grade; }
	}
	public int gxp {
		get { return _gxp; }
	}
	public int guildGold {
		get { return _guildGold; }
	}
	public int donationCard {
		get { return _donationCard; }
	}

	/// <summary>
	/// member 1, manager 2, master 3; anything else 0.
	/// </summary>
	public static int ConvertGrade(string memberGrade_p)
	{
		switch (memberGrade_p) {
			case "member": return GRADE_MEMBER;
			case "manager": return GRADE_MANAGER;
			case "master": return GRADE_MASTER;
		}
		return 0;
	}
}
