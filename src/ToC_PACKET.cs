using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Not derived from ToC_PACKETBASE, so none of the C_ update maps arrive with this reply.
/// </summary>
public class ToC_AUTH
{
  public string gameUrl;
  public string assetUrl;
  public string assetVer;
  public string supportUrl;
  public string commSvrAddr;
  public string commSvrKey;
  public string accessToken;
  public List<P_Popup> popups;
  public string redirectAuthUrl;
  public string spec;
}

/// <summary>
/// Base of every reply. No field is initialized here, so each C_ member stays null unless the reply
/// carried it; check for null before merging.
/// </summary>
public class ToC_PACKETBASE
{
	public Dictionary<string, string> C_PlayerDatas;	// 유저 정보
  public Dictionary<string, P_Character> C_CharacterDatas;	// 캐릭터 정보
  public Dictionary<string, P_Ride> C_RideDatas;			// 라이드 정보
  public Dictionary<string, P_Pet> C_PetDatas;				// 펫 정보
  public Dictionary<string, P_Capsule> C_CapsuleDatas;				// 활성화 된 캡슐 정보
  /// <summary>
  /// Nested two levels deep by string keys. Look up the outer key first, and expect either level to
  /// be missing.
  /// </summary>
  public Dictionary<string, Dictionary<string, P_Price>> C_PriceDatas;			// 가격정보
  public Dictionary<string, string> C_ObjectUnlockMissionDatas;     // 해금미션 정보
	public Dictionary<string, P_Mission> C_MissionDatas; 							// 미션정보 (데일리, 업적)
	public Dictionary<string, P_Achievement> C_AchievementDatas;   // 캐릭터/라이드/펫 업적 현황
	public Dictionary<string, P_Event> C_EventDatas;             // 출석정보
	public List<P_Popup> C_PopupList;

	public List<string> C_UpdateDataList;
}

public class ToC_INIT : ToC_PACKETBASE
{
	public List<P_PlaySetting> playSetting;          // 플레이셋팅
  /// <summary>
  /// When used to pick from playSetting, it must be between 0 and playSetting.Count - 1.
  /// </summary>
  public int selectPlaySetting;                   // 선택된 플레이셋팅 인덱스
	public P_GuildBattleInfoData battleInfo;          // 길드전 OPEN:공개/READY:대기/OVER:종료
  public P_ThemeRunInfoData  themeRunInfo;          // 테마런 OPEN:공개/READY:대기/OVER:종료
  public P_GuildInfoData guildInfo;                 // 길드정보
	public string memberGrade;                        // 유저의 길드원 등급 (member/manager/master)
  public long guildInviteCount;                       // 길드 초대 가능 횟수
  public bool takeGuildMaster;                        // 길드마스터 위임 여부
  public long todayCardLeftSec;                     // 오늘의 카드 구매 잔여시간
  public List<P_StoryBoss> bossStage;               // 보스맵 도전정보 (날라옴)
  public List<P_NoticeData> gameNotices;
  public List<P_NoticeData> eventNotices;

  public List<P_BannerIcon> leftBannerIcons;            // 좌측 배너 아이콘 리스트
  public List<P_BannerIcon> bannerIcons;                // 우측 배너 아이콘 리스트

  public List<string> sentMsgFriendList;                // 오늘 선물보낸 친구목록
  /// <summary>
  /// Read this together with sendMsgLeftCount: a count of 0 blocks sending until the next day,
  /// whatever this value holds.
  /// </summary>
  public long nextMsgLeftSec;                       // emty : 지금, 갯수제한ok/남은시간이 있으면 대기
  public int sendMsgLeftCount;                        // 남은 보내기 횟수(0이면 다음날)

  public List<string> completedTutorials;                // 완료한 튜토리얼 목록

  public Dictionary<string, string> initOptions;            // 초기옵션
}

public class ToC_SHOE_TICK : ToC_PACKETBASE                // SHOE 틱
{

}

public class ToC_REFRESH_TERMRECORD : ToC_PACKETBASE         // LA-2 : 이번 혹은 저번 리그 결과 갱신
{
  public long termScore;
  public long lastTermScore;
  public List<string> lastTermReward;
  public ChampionShipGrade lastTermGrade;
  public ChampionShipGrade termGrade;
  public ChampionShipGrade expectTermGrade;
  public string tierResult;
  public Dictionary<string, P_LeagueData> lastTermLeagueDatas;
  public Dictionary<string, P_LeagueData> termLeagueDatas;
  public Dictionary<string, P_LeagueData> lastTermFriendDatas;
  public Dictionary<string, P_LeagueData> termFriendDatas;
  public Dictionary<string, P_GuildMemberData> termGuildMemberDatas;
  public long resetLeftsec;
  public long boxOpenLeftSec;
}

public class ToC_USERINFO_DETAIL : ToC_PACKETBASE      // N-8 : 유저정보 보기
{
public string infoType;        // otherCharacterList: 보유캐릭터
                               // otherRideList: 보유라이드
                               // otherPetList: 보유펫
                               // obejctEquipStatus: 유저의 현재 장착장비
  public string reqUserId; 
  public P_LeagueData userInfo;
}

public class ToC_CHANGE_PROFILE : ToC_PACKETBASE           // H-14 : 프로필 수정하기
{
  public string nickname;
  public string userpic;
}

public class ToC_SEND_MESSAGE : ToC_PACKETBASE            // MS-0 : 메시지 보내기
{
public string friendId;                                 // service(파티젠중 운영메시지), free(일반메시지), kakao(카톡메시지)
public string msgType;
  public P_KakaoMsg kakaoMsg;
}

public class ToC_MESSAGE_LIST : ToC_PACKETBASE          // MS-1 : 메시지 리스트 보기
{
public Dictionary<string, P_Message> messages;
}

public class ToC_ACCEPT_MESSAGE : ToC_PACKETBASE          // MS-2 : 메시지 수락하기
{
public List<string> reward;
/// <summary>
/// A single string, not a List&lt;string&gt;. This class does not define how several ids are
/// separated within it.
/// </summary>
public string deletedMsgIdList;                                   // 삭제된 메시지ID 리스트 (서버->클라)
}

public class ToC_INVITE_DATAS : ToC_PACKETBASE              // 초대하기 GET
{
  public List<string> inviteList;
  public int leftTodayInviteCount;
  public int totalInviteCount;
  public P_KakaoMsg kakaoMsg;
}

public class ToC_INVITE_FRIEND : ToC_PACKETBASE           // IV-0 : 친구 초대하기
{
public List<string> inviteList;
public int leftTodayInviteCount;							// 오늘 보낼수 있는 잔여 횟수
public int totalInviteCount;
public List<string> reward;
}

public class ToC_PLAY_GAME : ToC_PACKETBASE                // 플레이게임
{
public string mode;
public P_PlaySetting playerSetting;						// 해당 모드의 플레이 셋팅정보
public int selectPlaySetting;                           // 선택된 플레이셋팅 인덱스
public Dictionary<string, string> playOptions;				// 각 모드별 해당 플레이옵션
}

public class ToC_FINISH_GAME : ToC_PACKETBASE              // 종료게임
{
public string mode;
/// <summary>
/// Keys join the mode and a sequence number starting at 1. For mode m the keys are m_1, m_2 and so
/// on, so a lookup with sq 0 finds nothing.
/// </summary>
public Dictionary<string, string> playResult;				// playResult[mode + "_" + sq]		// 클라이언트 플레이 결과값 sq(1~)
}

public class ToC_INVITE_GAME : ToC_PACKETBASE              // 친구랑 플레이 게임
{
public bool result;                           // true : 요청성공 / false : 상대편 게임중
}

public class ToC_FIND_LOBBY_SERVER : ToC_PACKETBASE        // LOBBY SERVER 얻기
{
  public string lobbySvrAddr;
  public string lobbySvrKey;
  public string battleType;
}

public class ToC_STORY_REGION_DATAS : ToC_PACKETBASE    // M-1	: 스토리 스테이지 전체 데이타 요청
{
/// <summary>
/// Jagged list: inner lists can differ in length, so bound each inner index by that inner list's
/// own Count.
/// </summary>
public List<List<P_StoryNormal>> stageInfo;							// 스테이지 도전정보
public List<P_StoryBoss> bossStage;							// 보스맵 도전정보
  public List<List<P_StoryRegionReward>> regionReward;                           // 리젼 보상받기
}

public class ToC_REFRESH_STORY_BOSS : ToC_PACKETBASE   // M-13 : 보스 읽기 갱신
{
public List<P_StoryBoss> bossStage;  // 보스맵 도전정보
}

public class ToC_STORY_REGION_REWARD : ToC_PACKETBASE  // M-21 : 스테이지 리젼 진행에따른 보상
{
  public List<P_StoryRegionReward> regionReward;
}

public class ToC_OPEN_STORY_BOSS : ToC_PACKETBASE      // 보스 열기
{
public List<P_StoryBoss> bossStage;
}

public class ToC_PLAY_STORY : ToC_PACKETBASE                // M-14 : 스토리 시작
{
public string stageId;
public P_PlaySetting playerSetting;						// 해당 모드의 플레이 셋팅정보
/// <summary>
/// Here playOptions is a List&lt;string&gt;, while the other play replies use a
/// Dictionary&lt;string, string&gt;. Code shared across modes cannot treat them the same way.
/// </summary>
public List<string> playOptions;				// 각 모드별 해당 플레이옵션
public List<P_StoryBoss> bossStage;                   // 보스맵 도전정보
}

public class ToC_FINISH_STORY : ToC_PACKETBASE              // M-20 : 스테이지 종료
{
public string stageId;
public Dictionary<string, string> playResult;				// 클라이언트 플레이 결과값
public List<string> reward;                                    // 해당 스테이지 보상
public string region;                                       // 지역
public List<List<P_StoryNormal>> stageInfo;                   // 스테이지 도전정보
public List<P_StoryBoss> bossStage;                           // 보스맵 도전정보
  /// <summary>
  /// Jagged like stageInfo; bound each inner index by its own inner list's Count.
  /// </summary>
  public List<List<P_StoryRegionReward>> regionReward;
public List<P_PlaySetting> playSetting;					// 캐릭터 플레이셋팅
}

public class ToC_PLAY_GUILD_GAME : ToC_PACKETBASE			// 길드 배틀 플레이 게임
{
public string battleId;											// 해당 전투 battleId
/// <summary>
/// An empty string means no item is used. Otherwise the value is exactly one of the listed names,
/// so compare whole strings.
/// </summary>
public string useItem;											// 아이템 사용여부(해당 모드의 플레이옵션, 빈값:안사용, fever,byCoin,byRuby,bySp 중의 1개)
public P_PlaySetting playerSetting;						// 해당 모드의 플레이 셋팅정보
public int selectPlaySetting;                           // 선택된 플레이셋팅 인덱스
public Dictionary<string, string> playOptions;				// 각 모드별 해당 플레이옵션
}

public class ToC_FINISH_GUILD_GAME : ToC_PACKETBASE		// 길드 배틀 종료게임
{
public string battleId;									// 해당 전투 battleId
public Dictionary<string, string> playResult;				// 클라이언트 플레이 결과값
public P_GuildInfoData guildInfo;                       // 길드 정보
public string memberGrade;                              // 유저의 길드원 등급 (member/manager/master)
  public long guildInviteCount;                           // 길드 초대 가능 횟수
}

public class ToC_PLAY_THEME_RUN_GAME : ToC_PACKETBASE			// 테마런 배틀 플레이 게임
{
  public P_PlaySetting playerSetting;						// 해당 모드의 플레이 셋팅정보
  public Dictionary<string, string> playOptions;				// 각 모드별 해당 플레이옵션
}

public class ToC_FINISH_THEME_RUN_GAME : ToC_PACKETBASE	// 테마런 배틀 종료게임
{
  public Dictionary<string, string> playResult;				// 클라이언트 플레이 결과값
  public P_ThemeRunInfoData themeRunInfo;                       // 테마런 정보
public Dictionary<string, P_TRLeagueData> themeRunLeagueDatas;  // 이전/이번 리그 결과 데이타 (LA-2의 lastTermLeagueDatas, termLeagueDatas에 해당)
}

public class ToC_CHANGE_PLAY_SETTING : ToC_PACKETBASE   // 플레이셋팅 체인지
{
/// <summary>
/// selectPlaySetting in this same reply is an index into this list, so apply both together.
/// </summary>
public List<P_PlaySetting> playSetting;                   // 플레이셋팅
public List<P_CostumeSetting> costumeSetting;             // 캐릭터 의상
public int selectPlaySetting;                             // 선택된 플레이셋팅 인덱스
}

public class ToC_UNLOCK_OBJECT : ToC_PACKETBASE 		// S-0 : 오브젝트 해금
{
}

public class ToC_OBJECT_LEVEL_UP : ToC_PACKETBASE 	// S-1 : 오브젝트 레벨업
{
}

public class ToC_OBJECT_AWAKEN : ToC_PACKETBASE 		// S-2 : 오브젝트 각성
{
public List<string> reward;
}

public class ToC_PURCHASE_CARD : ToC_PACKETBASE 		// 카드 구매하기
{
/// <summary>
/// Entries are read by position, not by key. The count at index 2 is text and must be parsed before
/// any arithmetic.
/// </summary>
public List<string> reward;															// 오브젝트ID, 오브젝트타입, 구매카드갯수
}

public class ToC_SALE_CARD : ToC_PACKETBASE 		// 카드 팔기(OTP실패시 포인트로 조각 보상 )
{
/// <summary>
/// Read by position like ToC_PURCHASE_CARD.reward. The piece count at index 2 is text and must be
/// parsed before use.
/// </summary>
public List<string> reward; // 오브젝트ID, 오브젝트타입, 판매한 조각장수
}

public class ToC_OPEN_COSTUME : ToC_PACKETBASE 			// 의상변경하기
{
}

public class ToC_TOP_RANKING : ToC_PACKETBASE                // LA-3 : 리그 Top최상위 유저 랭킹
{
public Dictionary<string, P_LeagueData> rankUserDatas;
  public List<P_GuildInfoData> guildList;                     // 상위 길드 리스트
}

public class ToC_INIT_TODAY_CARD : ToC_PACKETBASE         // 오늘의 카드 구매
{
  public long todayCardLeftSec;
}

public class ToC_PURCHASE_PRODUCT : ToC_PACKETBASE         // H-6 : 제품 구매하기
{
public List<string> resultDatas;
}

public class ToC_PAYMENT : ToC_PACKETBASE                 // DEV 모드 PAYMENT 처리
{
public Dictionary<string, string> datas;
}

public class ToC_GUILD_DATAS : ToC_PACKETBASE				// GD-G : 길드 전체 데이터 응답
{
  public List<P_GuildInfoData> guildList;                          // 길드정보
}

public class ToC_CREATE_GUILD : ToC_PACKETBASE            // GD-1 : 길드 생성(보류 - 옵션화 때문에..)
{
public P_GuildInfoData guildInfo;                       // 길드 생성정보
public string memberGrade;                              // 유저의 길드원 등급
  public long guildInviteCount;                           // 길드 초대 가능 횟수
public Dictionary<string, string> guildOptions;         // 길드 상위 플친수 
}

public class ToC_GUILD_INFO_DETAIL : ToC_PACKETBASE        // N-8  : 길드정보 보기
{
  public P_GuildInfoData guildInfo;                       // 길드 생성정보
public string memberGrade;                              // 유저의 길드원 등급 (member/manager/master)
  public long guildInviteCount;                           // 길드 초대 가능 횟수
public Dictionary<string, string> guildOptions;         // 길드 상위 플친수 
  public int missionPurchaseCount;
}

public class ToC_GUILD_MISSION_DETAIL : ToC_PACKETBASE     // ?    : 길드 임무 정보보기
{
  public Dictionary<string, P_GuildMemberData> missionContributionDatas; // 멤버별 진행한 임무 목록과 기여도
}

public class ToC_RECEIVE_GUILD_MISSION_REWARD : ToC_PACKETBASE // GD-? : 길드 임무 성공 보상요청  
{
  public List<string> result;
  public P_GuildInfoData guildInfo;                       // 길드 생성정보
}

public class ToC_JOIN_GUILD : ToC_PACKETBASE              // GD-2 : 길드 가입
{
public string memberGrade;														        // 유저의 길드원 등급 (member/manager/master)
public P_GuildInfoData guildInfo;														// 길드 정보
  public long guildInviteCount;                           // 길드 초대 가능 횟수
public Dictionary<string, string> guildOptions;												// 길드 상위 플친수 
}

public class ToC_INVITE_GUILD : ToC_PACKETBASE            // GD-3 : 길드 초대
{
  public long guildInviteCount;                           // 길드 초대 가능 횟수
}

public class ToC_CHANGE_GUILD_INFO : ToC_PACKETBASE         // GD-4 : 길드정보 수정하기(보류 - 옵션화 때문에..)
{
public P_GuildInfoData guildInfo;                       // 길드 생성정보(갱신후 바뀐정보)
}

public class ToC_CHANGE_MEMBER_GRADE : ToC_PACKETBASE      // GD-5 : 길드원 등급변경
{
public string memberId;                                   // member 등급의 ID
public P_LeagueData memberInfo;                             // 등급변경된 member 정보
}

public class ToC_TAKE_GUILD_MASTER : ToC_PACKETBASE      // GD-6 : 길드장 위임하기
{
  public bool result;
}

public class ToC_KICKOUT_GUILD_MEMBER : ToC_PACKETBASE     // GD-7 : 길드원 추방
{
  public string memberId;
}

public class ToC_QUIT_GUILD : ToC_PACKETBASE                 // GD-8 : 길드 탈퇴
{
}

public class ToC_PURCHASE_GUILD_SCROLL : ToC_PACKETBASE       // GD-9 : 길드 미션 스크롤 구매하기
{
  public string guildMissionId;                                 // 구매한 길드미션 id
public P_GuildInfoData guildInfo;                       // 길드 생성정보(갱신후 바뀐정보)
public int missionPurchaseCount;                       // 오늘 남은 길드미션 구매가능 회수
}

public class ToC_SPECIAL_MODE_DATAS : ToC_PACKETBASE	   // N-1  :	스페셜 모드 정보
{
/// <summary>
/// Check for -1 before comparing with 0, or a player with no limit is treated as having no tickets.
/// </summary>
public int specialTicket;						// -1 : 제한이 없음 / 0이상 보유수
/// <summary>
/// The same -1 rule applies: compare against the daily limit only when the value is 0 or more.
/// </summary>
public int specialModeOverPlayCount;            // 스페셜 모드 1일 초과 횟수(초과시 n20C) / -1:제한없음
  public List<P_BattleInfo> todayBattleList;                   // 오늘의 스페셜모드 순환 정보
public P_GuildBattleInfoData battleInfo;			// 길드전 OPEN:공개/READY:대기/OVER:종료
  public P_ThemeRunInfoData  themeRunInfo;          // 테마런 OPEN:공개/READY:대기/OVER:종료
  public Dictionary<string, P_TRLeagueData> themeRunLeagueDatas;// 이전/이번 리그 결과 데이타 (LA-2의 lastTermLeagueDatas, termLeagueDatas에 해당)
}

public class ToC_WEEKLY_GUILD_DATAS : ToC_PACKETBASE	// LA-B :  역대 길드 데이터 응답
{
  public List<P_GuildInfoData> guildList;                     // 역대 길드 리스트
}

public class ToC_THEME_RUN_HISTORY : ToC_PACKETBASE      // LA-D : 과거 테마런 데이터 응답
{
  public List<P_ThemeRunHistory> themeRunHistory;                      // 과거 테마런 데이터 응답
}

public class ToC_RECEIVE_THEME_RUN_REWARD : ToC_PACKETBASE // LA-E : 테마런 보상받기
{
  public List<string> result;
  public P_GuildInfoData guildInfo;                       // 길드 생성정보
}

public class ToC_OPEN_BOX : ToC_PACKETBASE                 // OPEN BOX
{
  public long boxOpenLeftSec;
  public List<string> result;
}

public class ToC_RECEIVE_REGION_REWARD : ToC_PACKETBASE    // M-21 : 스테이지 진행에 따른 보상
{
  public List<string> result;
  public List<P_StoryRegionReward> regionReward;
}

public class ToC_RECEIVE_MISSION_REWARD : ToC_PACKETBASE   // O-2 : 미션 달성시 보상
{
public List<string> result;                           			// reward
}

public class ToC_RECEIVE_ACHIEVEMENT_REWARD : ToC_PACKETBASE  // O-6 : 업적 달성시 보상
{
  public List<string> result;                               // reward
}

public class ToC_REFRESH_MISSION_DATA : ToC_PACKETBASE     // O-8  : 데일리 미션 데이터 갱신 요청(데일리 미션 초기화된 이후)
{
  public long dailyLeftSec;                                    // 다음 초기화까지 남은시간(sec)
}

public class ToC_EVENT : ToC_PACKETBASE                    // H-2 : 이벤트 체크
{
public string eventId;												// 이벤트 아이디(출석이면 dayAttend)
public string eventVal;                                  // 쿠폰 번호
public List<string> reward;
}

public class ToC_COUPON_REWARD : ToC_PACKETBASE            // H-3 : 쿠폰하기
{
  public List<string> reward;
}

public class ToC_CHANGE_OPTION : ToC_PACKETBASE            // H-9 : 옵션 변경
{
}

public class ToC_REFRESH_PRICEDATA : ToC_PACKETBASE        // H-10 : 가격정보 갱신
{
}

public class ToC_CHECK_RUBYPRODUCT : ToC_PACKETBASE        // H-11 : 보석상품 체크
{
	public string productId; 
}

public class ToC_TUTORIAL_COMPLETE : ToC_PACKETBASE        // L-2　: 튜토리얼 완료
{
	public List<string> completedTutorials; 
	public List<string> reward; 
}

/// <summary>
/// Declared without an access modifier, so it is internal like ToS_DELETE_ACCOUNT.
/// </summary>
class ToC_DELETE_ACCOUNT : ToC_PACKETBASE    // 계정초기화
{
}

/// <summary>
/// Not derived from ToC_PACKETBASE, so an error reply carries no C_ update data, only errorPopup.
/// </summary>
public class ToC_ERROR
{
	public P_Popup errorPopup;
  
}
