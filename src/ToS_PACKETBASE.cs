using System.Collections.Generic;

/// <summary>
/// Base of every request. WebServer fills these before sending: cmd is the class name without
/// "ToS_" (ToS_INIT -> "INIT"), userId and accessToken are the signed-in player's.
/// </summary>
public class ToS_PACKETBASE
{
	public string cmd;
	public string userId;
	public string accessToken;
}

// Requests that ToS_PACKET.cs does not hold.

public class ToS_AUTH : ToS_PACKETBASE                    // 인증 (auth address)
{
	public string clientVersion;
	public DeviceInfo deviceInfo;
}

public class ToS_INIT : ToS_PACKETBASE                    // 유저 데이터 전체
{
}

public class ToS_CHANGE_PLAY_SETTING : ToS_PACKETBASE     // 플레이셋팅 체인지
{
	public List<P_PlaySetting> playSetting;
	public int selectPlaySetting;
	public List<P_CostumeSetting> costumeSetting;
}

public class ToS_PURCHASE_CARD : ToS_PACKETBASE           // 카드 구매하기
{
	public string objectId;
	public string price;
	public int purchaseCount;
}

public class ToS_SALE_CARD : ToS_PACKETBASE               // 카드 팔기
{
	public string objectId;
	public int saleCount;
}

public class ToS_PURCHASE_PRODUCT : ToS_PACKETBASE        // H-6 : 제품 구매하기
{
	public string productType;	// the outer key of C_PriceDatas, e.g. SHOP_PRODUCT
	public string productId;
	public string price;
}

public class ToS_PAYMENT : ToS_PACKETBASE                 // 결제 확인 (store receipt)
{
	public string productId;
	public string orderId;
	public string purchaseToken;
}

public class ToS_PLAY_GAME : ToS_PACKETBASE               // 플레이게임
{
	public string mode;
	public P_PlaySetting playerSetting;
	public int selectPlaySetting;
	public int sq;
}

public class ToS_FINISH_GAME : ToS_PACKETBASE             // 종료게임
{
	public string mode;
	public int sq;
	public Dictionary<string, string> playResult;
}

public class ToS_PLAY_STORY : ToS_PACKETBASE              // M-14 : 스토리 시작
{
	public string stageId;
	public P_PlaySetting playerSetting;
	public int useShoe;
}

public class ToS_FINISH_STORY : ToS_PACKETBASE             // M-20 : 스테이지 종료
{
	public string stageId;
	public Dictionary<string, string> playResult;
}

public class ToS_FIND_LOBBY_SERVER : ToS_PACKETBASE       // LOBBY SERVER 얻기
{
	public string battleType;
	public string roomNumber;	// "-1" for any room
}

public class ToS_MESSAGE_LIST : ToS_PACKETBASE            // MS-1 : 메시지 리스트 보기
{
}

public class ToS_SEND_MESSAGE : ToS_PACKETBASE            // MS-0 : 메시지 보내기
{
	public string friendId;
	public string msgType;
}

public class ToS_ACCEPT_MESSAGE : ToS_PACKETBASE          // MS-2 : 메시지 수락하기
{
	public List<string> msgIdList;
}

public class ToS_TOP_RANKING : ToS_PACKETBASE             // LA-3 : 리그 Top최상위 유저 랭킹
{
}

public class ToS_REFRESH_TERMRECORD : ToS_PACKETBASE      // LA-2 : 리그 결과 갱신
{
}

public class ToS_USERINFO_DETAIL : ToS_PACKETBASE         // N-8 : 유저정보 보기
{
	public string infoType;
	public string reqUserId;
}

public class ToS_CHANGE_PROFILE : ToS_PACKETBASE          // H-14 : 프로필 수정하기
{
	public string userpic;	// "N" stops sharing the photo
}

public class ToS_CHAMP_INVITE_FRIEND : ToS_PACKETBASE     // 챔피언십 방 친구 초대
{
	public string roomNumber;
	public List<string> inviteList;
}

public class ToS_CHAMP_INVITE_GUILD_MEMBER : ToS_PACKETBASE // 챔피언십 방 길드원 초대
{
	public string roomNumber;
}

public class ToS_STORY_REGION_DATAS : ToS_PACKETBASE      // M-1 : 스토리 스테이지 전체 데이타 요청
{
}

public class ToS_UNLOCK_OBJECT : ToS_PACKETBASE           // S-0 : 오브젝트 해금
{
	public string objectId;
}

public class ToS_OBJECT_LEVEL_UP : ToS_PACKETBASE         // S-1 : 오브젝트 레벨업
{
	public string objectId;
	public string price;
}

public class ToS_OBJECT_AWAKEN : ToS_PACKETBASE           // S-2 : 오브젝트 각성
{
	public string objectId;
}

public class ToS_OPEN_COSTUME : ToS_PACKETBASE            // 의상 구매하기
{
	public string costumeId;
	public string price;
}
