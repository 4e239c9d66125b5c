using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Requests are plain objects whose public fields JsonFx writes by field name. Renaming a field
/// changes the name the server receives.
/// </summary>
public class ToS_GUILD_DATAS : ToS_PACKETBASE				// GD-G : 전체 길드 데이터 요청
{
  public string guildSearchQuery;
}

public class ToS_CREATE_GUILD : ToS_PACKETBASE            // GD-1 : 길드 생성(보류 - 옵션화 때문에..)
{
  public string guildName;
  public string guildDesc;
  public string guildIcon;
  public string guildType;
  public int requireRank;
  /// <summary>
  /// price is a string while requireRank is an int. They serialize differently (quoted and
  /// unquoted), so keep each type as it is.
  /// </summary>
  public string price;
}

public class ToS_GUILD_INFO_DETAIL : ToS_PACKETBASE        // N-8  : 길드정보 보기
{
  public string guildId;
  public string infoType;          // info: 정보, rank: 순위, member: 길드원
}

public class ToS_GUILD_MISSION_DETAIL : ToS_PACKETBASE     // ?    : 길드 임무 정보보기
{
  public string missionId;
};

public class ToS_RECEIVE_GUILD_MISSION_REWARD : ToS_PACKETBASE // GD-? : 길드 임무 성공 보상요청  
{
  public string missionId;
}

public class ToS_JOIN_GUILD : ToS_PACKETBASE              // GD-2 : 길드 가입
{
  public string guildId;
}

public class ToS_INVITE_GUILD : ToS_PACKETBASE            // GD-3 : 길드 초대
{
  public string inviteUserId;
}

public class ToS_CHANGE_GUILD_INFO : ToS_PACKETBASE         // GD-4 : 길드정보 수정하기(보류 - 옵션화 때문에..)
{
  public string guildId;
  public string guildDesc;
  public string guildType;
  public int requireRank;
}

public class ToS_CHANGE_MEMBER_GRADE : ToS_PACKETBASE      // GD-5 : 길드원 등급변경
{
  public string memberId;
  public string memberGrade;                             // member(길드원) or manager(길드매니저)
}

/// <summary>
/// No fields of its own; anything sent comes from ToS_PACKETBASE.
/// </summary>
public class ToS_TAKE_GUILD_MASTER : ToS_PACKETBASE      // GD-6 : 길드장 위임하기
{
}

public class ToS_KICKOUT_GUILD_MEMBER : ToS_PACKETBASE     // GD-7 : 길드원 추방
{
  public string memberId;
}

/// <summary>
/// No fields of its own; anything sent comes from ToS_PACKETBASE.
/// </summary>
public class ToS_QUIT_GUILD : ToS_PACKETBASE                 // GD-8 : 길드 탈퇴
{
}

public class ToS_PURCHASE_GUILD_SCROLL : ToS_PACKETBASE       // GD-9 : 길드 미션 스크롤 구매하기
{
  public string price;
  public int purchaseCount;
}
;

/// <summary>
/// No fields of its own; anything sent comes from ToS_PACKETBASE.
/// </summary>
public class ToS_SPECIAL_MODE_DATAS : ToS_PACKETBASE				// N-1  :	스페셜 모드 정보
{

}

public class ToS_WEEKLY_GUILD_DATAS : ToS_PACKETBASE			// LA-B :  역대 길드 데이터 요청
{
  public string searchQuery;
}

public class ToS_THEME_RUN_HISTORY : ToS_PACKETBASE      // LA-D : 과거 테마런 데이터 요청
{
  
}

public class ToS_RECEIVE_THEME_RUN_REWARD : ToS_PACKETBASE // LA-E : 테마런 보상받기
{
public string themeRunId;
}                                                     

public class ToS_OPEN_BOX : ToS_PACKETBASE                 // OPEN BOX
{
  public BoxType boxType;
  //   time interver 일 때 아래내용 사용
  public string boxKey;
}

public class ToS_RECEIVE_REGION_REWARD : ToS_PACKETBASE    // M-21 : 스테이지 진행에 따른 보상
{
	public string region;
	public string rank;
}

public class ToS_RECEIVE_MISSION_REWARD : ToS_PACKETBASE   // O-2 : 미션 달성시 보상
{
	public string missionId;
}

public class ToS_RECEIVE_ACHIEVEMENT_REWARD : ToS_PACKETBASE  // O-6 : 업적 달성시 보상
{
	public string achievementId;
}

public class ToS_REFRESH_MISSION_DATA : ToS_PACKETBASE     // O-8  : 데일리 미션 데이터 갱신 요청(데일리 미션 초기화된 이후)
{

}

public class ToS_EVENT : ToS_PACKETBASE                    // H-2 : 이벤트 체크
{
	public string eventId;                                     // 조건체크(mission, achievement, day_attendance, up_handicap)
	public string eventVal;                                    // 조건세부값(completeCnt, noStopCnt, b_attend, arg)
}

public class ToS_COUPON_REWARD : ToS_PACKETBASE            // H-3 : 쿠폰하기
{
public string couponCode;
} 

public class ToS_CHANGE_OPTION : ToS_PACKETBASE            // H-9 : 옵션 변경
{
	/// <summary>
	/// Keys and values are both strings, so numeric or boolean option values must be turned into
	/// text before sending.
	/// </summary>
	public Dictionary<string, string> options;
}

public class ToS_REFRESH_PRICEDATA : ToS_PACKETBASE        // H-10 : 가격정보 갱신
{

}

public class ToS_CHECK_RUBYPRODUCT : ToS_PACKETBASE        // H-11 : 보석상품 체크
{
	public string productId;
}

public class ToS_TUTORIAL_COMPLETE : ToS_PACKETBASE        // L-2　: 튜토리얼 완료
{
	public string tutorialStep;
}

/// <summary>
/// Declared without an access modifier, so unlike the other requests it is internal to its
/// assembly.
/// </summary>
class ToS_DELETE_ACCOUNT : ToS_PACKETBASE    // 계정초기화
{
}
