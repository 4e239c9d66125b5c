using UnityEngine;

/// <summary>
/// 챔피언십 배치고사 팝업
/// </summary>
public class UIPopupChampionshipUnRank : UIPopupBase
{
    /// <summary>
    /// 챔피언십 배치고사 인스턴스
    /// </summary>
    private static UIPopupChampionshipUnRank _instance;

    /// <summary>
    /// 타이틀 레이블
    /// </summary>
    public UILabel lblTitle;

    /// <summary>
    /// 설명 레이블
    /// </summary>
    public UILabel lblDesc;

    /// <summary>
    /// 닫기 버튼2
    /// </summary>
    public UICustomButton btnClose2;

    /// <summary>
    /// 닫기 레이블
    /// </summary>
    public UILabel lblCloseText;

    /// <summary>
    /// 시작 버튼
    /// </summary>
    public UICustomButton btnStart;

    /// <summary>
    /// 시작 레이블
    /// </summary>
    public UILabel lblStartText;


    /// <summary>
    /// 챔피언십 배치고사 인스턴스 프로퍼티
    /// </summary>
    public static UIPopupChampionshipUnRank instance
    {
        // Loads the popup prefab lazily on first access and caches it until OnDestroy clears the
        // reference.
        get
        {
            if (_instance == null)
            {
                _instance = ResourceManager.instance.LoadResource<UIPopupChampionshipUnRank>("UIPopup/UIPopupChampionshipUnRank");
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

        lblTitle = null;
        lblDesc = null;
        btnClose2 = null;
        lblCloseText = null;
        btnStart = null;
        lblStartText = null;
    }

    /// <summary>
    /// 초기화 함수
    /// </summary>
	protected override void Start()
    {
        base.Start();

        btnClose2.SetDelegateOnClick(OnClickClose);
        btnStart.SetDelegateOnClick(OnClickStart);
    }

    #region Button Funcs
    /// <summary>
    /// 시작 버튼 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickStart(GameObject go)
    {
        // The popup closes before the request is sent. The game starts only in the success
        // callback, so a failed request leaves no popup open.
        Close();
        // This requests a "NORMAL" game with the current play setting and team.
        WebServer.instance.SendPlayGame(GameData.curPlaySetting.GetPlaySetting(), GameData.curTeamIndex, "NORMAL", 1, OnCompleteSendPlayGame);
    }

    /// <summary>
    /// 게임 진행 요청 성공 함수
    /// </summary>
    private void OnCompleteSendPlayGame()
    {
        // This starts the championship game with 0 and true once the server accepts the request.
        Lobby.instance.StartChampionshipGame(0, true);
    }
    #endregion

    /// <summary>
    /// 시작 함수
    /// </summary> 
    public void Open()
    {
        base.Open();

        lblTitle.text = TextDataManager.instance.GetText("POPUP_CHAMPIONSHIP_PLACEMENT_TEST_TITLE");
        lblDesc.text = TextDataManager.instance.GetText("POPUP_CHAMPIONSHIP_PLACEMENT_TEST_DESC");

        lblCloseText.text = TextDataManager.instance.GetText("TEXT_COMMON_CLOSE");
        lblStartText.text = TextDataManager.instance.GetText("TEXT_COMMON_START");
    }
}
