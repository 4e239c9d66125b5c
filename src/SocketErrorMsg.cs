/*
 * Maps socket error codes to Korean messages that are shown for client and game-server network
 * failures. SocketErrCode lists the codes, and a static constructor fills the lookup table once
 * before first use. GetErrStr looks a code up and falls back to a generic text for any code that
 * is not in the table.
 */
using System.Collections.Generic;

/// <summary>
/// Integer codes used as keys into the message table; DEFAULT has no entry, so it resolves to the
/// fallback text.
/// </summary>
public class SocketErrCode
{
	public const int DEFAULT = -1;
	public const int DISCONNECT = 0;
	public const int TIMEOUT = 1;
	public const int ERROR = 2;
	public const int TIMEOUT_INGAME = 3;
	public const int TIMEOUT_INGAME1 = 4;
	public const int TIMEOUT_INGAME2 = 5;
	public const int ERROR_NUMBER = 6;
}

/// <summary>
/// Socket Error 메세지
/// <br>클라 / 게임서버</br>
/// </summary>
public class SocketErrorMsg
{
	private static string DEFAULT_ERR = "SOCKET UNKNOWN";

	private static Dictionary<int, string> msgDic_kr = null;
	//========================================================================================
	//========================================================================================
	// STATIC METHODS
	//========================================================================================
	static SocketErrorMsg()
	{
		msgDic_kr = new Dictionary<int, string>()
		{
			{ SocketErrCode.DISCONNECT		, "네트워크 연결이 끊겨있습니다.\n접속을 다시 시도합니다." 				},
			{ SocketErrCode.TIMEOUT			, "네트워크가 불안정 합니다.\n다시 시도해주세요." 						},
			{ SocketErrCode.ERROR			, "네트워크 오류가 발생했습니다.\n접속을 다시 시도합니다." 				},
			{ SocketErrCode.TIMEOUT_INGAME	, "네트워크 연결 상태가 불안정하여\n배틀 로비로 돌아갑니다." 		},
			{ SocketErrCode.TIMEOUT_INGAME1	, "네트워크 연결 상태가 불안정하여\n배틀 로비로 돌아갑니다" 		},
			{ SocketErrCode.TIMEOUT_INGAME2	, "네트워크 연결상태가 불안정하여\n배틀 로비로 돌아갑니다." 		},
			{ SocketErrCode.ERROR_NUMBER	, "네트워크 오류가 발생했습니다.\n접속을 다시 시도합니다.({0})" 			},
		};
	}

	//================================================================================
	// PUBLIC METHODS 
	//================================================================================
	public static string GetErrStr(int errCode_p)
	{
		// ERROR_NUMBER's message is returned with its {0} placeholder still unfilled, so a caller
		// that wants the number shown has to format it.
		if (msgDic_kr.ContainsKey(errCode_p))
			return msgDic_kr[errCode_p];

		return DEFAULT_ERR;
	}
}
