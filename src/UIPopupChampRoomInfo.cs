using UnityEngine;

/// <summary>
/// 챔피언십 방 정보 팝업 
/// </summary>
public class UIPopupChampRoomInfo : UIPopupBase
{
    /// <summary>
    /// 챔피언십 방 정보 인스턴스
    /// </summary>
    private static UIPopupChampRoomInfo _instance;

    /// <summary>
    /// 방 입력
    /// </summary>
    public UIInput inputRoom;

    /// <summary>
    /// 참가 버튼
    /// </summary>
    public UICustomButton btnJoin;

    /// <summary>
    /// 방 만들기 버튼
    /// </summary>
    public UICustomButton btnCreateRoom;

    /// <summary>
    /// 참가 레이블
    /// </summary>
    public UILabel lblJoin;

    /// <summary>
    /// 방 만들기 레이블
    /// </summary>
    public UILabel lblCreateRoom;

    /// <summary>
    /// 방 정보 텍스트 레이블
    /// </summary>
    public UILabel lblRoomInfo;

    /// <summary>
    /// 방 번호 텍스트 레이블
    /// </summary>
    public UILabel lblRoomNumber;

    /// <summary>
    /// 기본 색상
    /// </summary>
    Color32 normalColor = new Color32(160, 184, 191, 255);


    /// <summary>
    /// 챔피언십 방 정보 인스턴스 프로퍼티
    /// </summary>  
    public static UIPopupChampRoomInfo instance
    {
        // Loads the popup prefab lazily on first access and caches it until OnDestroy clears the
        // reference.
        get
        {
            if (_instance == null)
            {
                _instance = ResourceManager.instance.LoadResource<UIPopupChampRoomInfo>("UIPopup/UIPopupChampRoomInfo");
            }
            return _instance;
        }
    }

    /// <summary>
    /// 파괴시 호출 함수
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        _instance = null;

        inputRoom = null;
        btnJoin = null;
        btnCreateRoom = null;
        lblJoin = null;
        lblCreateRoom = null;
        lblRoomInfo = null;
        lblRoomNumber = null;
    }

    /// <summary>
    /// 초기화 함수
    /// </summary>
    protected override void Start()
    {
        base.Start();

        btnJoin.SetDelegateOnClick(OnClickJoin);
        btnCreateRoom.SetDelegateOnClick(OnClickCreateRoom);
        EventDelegate.Add(inputRoom.onChange, OnChangeRoomNumber);
        EventDelegate.Add(inputRoom.onSubmit, OnSubmitRoomNumber);
    }

    /// <summary>
    /// 열기 함수
    /// </summary>
    public void Open()
    {
        base.Open();

        InitInputLabel();

        lblJoin.text = TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_JOIN");
        lblCreateRoom.text = TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_CREATE");
        lblRoomInfo.text = TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_TEXT");
        lblRoomNumber.text = TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_NUMBER");
    }
    
    /// <summary>
    /// 참가 버튼 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickJoin(GameObject go)
    {
        // A join needs exactly 6 characters that differ from the placeholder text; anything else
        // shows the invalid-input popup.
        if (inputRoom.value != TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_INPUT") && !string.IsNullOrEmpty(inputRoom.value) && inputRoom.value.Length==6)
        {
            // The lobby server is looked up for the entered room code before any socket connection
            // is made.
            WebServer.instance.SendFindLobbyServer("COOP", inputRoom.value, OnCompleteRequestFindLobbyServer);
        }
        else
        {
            UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_INVALID_INPUT"), OnClickPopupClose);
        }
    }

    /// <summary>
    /// 로비 서버 검색 요청 성공 함수
    /// </summary>
    private void OnCompleteRequestFindLobbyServer()
    {
        // inputRoom.value is read when the reply arrives, so the code must not be cleared while
        // the request is pending.
        SocketManager.instance.RequestConnectLobby(inputRoom.value);
    }

    /// <summary>
    /// 방번호 초기화
    /// </summary>
    public void InitInputLabel()
    {
        inputRoom.value = string.Empty;
        inputRoom.label.text = TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_INPUT");
        // These placeholder styling values must match the empty-text branch of OnChangeRoomNumber.
        inputRoom.label.fontSize = 20;
        inputRoom.label.color = normalColor;
        inputRoom.label.effectStyle = UILabel.Effect.None;
    }

    /// <summary>
    /// 방 만들기 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickCreateRoom(GameObject go)
    {
        // Creating a room needs enough championship shoes; otherwise the popup just closes.
        if (Lobby.instance.uiChampPanel.IsEnoughChampionshipShoe())
        {
            // "-1" is sent in place of a room code to request a new room.
            WebServer.instance.SendFindLobbyServer("COOP", "-1", onCompleteRequest);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// 챔프 로비 서버 생성 요청 성공 함수
    /// </summary>
    private void onCompleteRequest()
    {
        SocketManager.instance.RequestConnectLobby();
    }

    /// <summary>
    /// 방번호 초기화
    /// </summary>
    void OnClickPopupClose()
    {
        InitInputLabel();
    }

    /// <summary>
    /// 방번호 변경 콜백
    /// </summary>
    public void OnChangeRoomNumber()
    {
        // The style depends on the label text: an empty label uses the placeholder style, and any
        // typed text gets a larger font with an outline.
        if (string.IsNullOrEmpty(inputRoom.label.text))
        {
            inputRoom.label.fontSize = 20;
            inputRoom.label.color = normalColor;
            inputRoom.label.effectStyle = UILabel.Effect.None;
        }
        else
        {
            inputRoom.label.fontSize = 32;
            inputRoom.label.effectStyle = UILabel.Effect.Outline;
        }
    }

    /// <summary>
    /// 방번호 입력
    /// </summary>
    public void OnSubmitRoomNumber()
    {
        // Submitting runs the same validation and join path as the join button.
        OnClickJoin(null);
    }

}
