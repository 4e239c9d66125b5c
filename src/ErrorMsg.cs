/*
 * Defines integer codes for server-communication failures and turns a code into a user-facing
 * message by looking up a system-text key through TextDataManager.
 */
using UnityEngine;
using JsonFx.Json;
using PandoraBox;

// 서버통신 오류 객체.
public class ErrCode
{
    public const int DEFAULT = -1;              // set
    public const int WEBSERVER_ERROR = 0;       // www error
    public const int DISCONNECT = 1;            // 네트워크 연결 실패.
    public const int REQUEST_TIMEOUT = 2;       // 네트워크 타임 아웃.
    public const int DATA_FORMAT_ERROR = 3;     // base64 디코딩 / 서버 응답 형식오류.
}

public class ErrorMsg {

    /// <summary>
    /// Picks a fixed text key for the code and returns whatever TextDataManager.instance gives back
    /// for that key.
    /// </summary>
    public static string GetErrStr(int errCode_p) {
        switch (errCode_p) {
            case (ErrCode.DEFAULT) :
                return TextDataManager.instance.GetSystemText("TEXT_WEBSERVER_FAILED_DEFAULT");
            case (ErrCode.DISCONNECT) :
                return TextDataManager.instance.GetSystemText("TEXT_WEBSERVER_FAILED_DISCONNECT");
            case (ErrCode.REQUEST_TIMEOUT) :
                return TextDataManager.instance.GetSystemText("TEXT_WEBSERVER_FAILED_TIMEOUT");
            case (ErrCode.DATA_FORMAT_ERROR) :
                return TextDataManager.instance.GetSystemText("TEXT_WEBSERVER_FAILED_DATAFORMAT");
            // Codes without their own case, such as WEBSERVER_ERROR (0) or any unlisted value like
            // 7, get the unknown-failure text.
            default:
                return TextDataManager.instance.GetSystemText("TEXT_WEBSERVER_FAILED_UNKNOWN");
        }
    }
}
