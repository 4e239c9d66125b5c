using System.Collections.Generic;

// Data carried inside the web packets (ToS_/ToC_), written and read as JSON by public field name.

public class P_Popup
{
	public string title;
	public string text;
	public string link;
	public Dictionary<string, string> options;	// LEFTSEC, MARKET ...
}

public class P_PlaySetting
{
	public string character;
	public string ride;
	public string pet;
	public string capsule;
}

/// <summary>
/// One team's costume choices: a costume code per object, by object kind.
/// </summary>
public class P_CostumeSetting
{
	public List<string> character;
	public List<string> ride;
	public List<string> pet;
	public List<string> capsule;
}

/// <summary>
/// A character, ride, pet or capsule; level 0 means still locked. The card counts are what the next
/// step (unlock or level up, or the awakening when needAwaken) takes.
/// </summary>
public class P_Object
{
	public int level;
	public int maxLevel;
	public int card;
	public int levelUpCard;
	public int awakenCard;
	public bool needAwaken;
	public string levelUpPrice;						// the next level up's price, TYPE:value
	public Dictionary<string, float> costumes;		// costume code -> score bonus (%)
	public List<string> openCostumes;
	public List<string> selectedCostumes;			// worn costume code per team
}

public class P_Character : P_Object { }
public class P_Ride : P_Object { }
public class P_Pet : P_Object { }
public class P_Capsule : P_Object { }

public class P_Price
{
	public string price;	// FREE, SOLD_OUT, CASH:type#amount or TYPE:value
	public string product;
	public string text;
}

public class P_Mission
{
	public string reward;	// TYPE:n,EXP:n,GXP:n[;COMPLETE]
	public bool IsGolden;
	public long goal;
	public long prog;
	public string icon;
	public long leftSec;
	public string contents;
}

public class P_Achievement
{
	public string reward;
	public long goal;
	public long prog;
	public string icon;
	public long leftSec;
}

/// <summary>
/// One event's values by key (DAYS, RCVD, REWARDS, ...).
/// </summary>
public class P_Event : Dictionary<string, string> { }

public class P_Message
{
	public string sender;
	public string nickname;
	public string type;		// FRIEND, INVITE, SYSTEM, PACKAGE
	public string title;
	public string text;
	public long leftSec;
	public string reward;
	public Dictionary<string, string> etc;
}

public class P_KakaoMsg
{
	public string templateId;
	public Dictionary<string, string> args;
}

public class P_LeagueData
{
	public string nickname;
	public string picture;
	public long rank;
	public long termScore;
	public long termClass;
	public string termOptions;
	public Dictionary<string, string> ext;	// GDNAME, BSTSCR_S1, BSTSCR_S2 ...
}

public class P_GuildMemberData
{
	public string nickname;
	public string picture;
	public string memberGrade;	// member, manager, master
	public int gxp;
	public int guildGold;
	public int donationCard;
}

public class P_GuildInfoData
{
	public string guildId;
	public string guildName;
	public string guildDesc;
	public string guildIcon;
	public string guildType;	// FREE, APPROVAL
	public int requireRank;
	public int guildLevel;
	public long gxp;
	public long weeklyGXP;
	public Dictionary<string, P_GuildMemberData> members;
	public Dictionary<string, P_Mission> missions;
	public List<P_GuildBattleInfoData> battleHistory;
}

public class P_GuildBattleInfoData
{
	public string battleId;
	public string battleState;	// OPEN, READY, OVER
	public string playType;		// Speedrun, Survival, Picopico
	public long leftSec;
	public int ranking;
	public long score;
}

public class P_ThemeRunInfoData
{
	public string themeRunId;
	public string themeRunType;
	public string themeRunState;	// OPEN, READY, OVER
	public long themeRunLeftSec;
}

public class P_TRLeagueData
{
	public string nickname;
	public string picture;
	public long trTermScore;
	public Dictionary<string, string> ext;
}

public class P_ThemeRunHistory
{
	public string themeRunId;
	public string themeRunType;
	public long score;
	public int rank;
	public long themeRunPastSec;
	public string reward;
}

public class P_StoryNormal
{
	public string stageId;
	public string grade;	// S, A, B, C or empty when not cleared
	public long bestScore;
}

public class P_StoryBoss
{
	public string bossId;
	public int level;
	public long bossHP;
	public long damagedHP;
	public long leftSec;
}

public class P_StoryRegionReward
{
	public string rank;
	public string reward;
	public string state;	// LOCK, OPEN, DONE
}

public class P_NoticeData
{
	public string id;
	public string name;
	public string url;
}

public class P_BannerIcon
{
	public string id;
	public string icon;
	public string link;
}

public class P_BattleInfo
{
	public string battleType;
	public string mapId;
}
