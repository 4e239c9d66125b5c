using UnityEngine;

/// <summary>
/// 챔피언십 시작 패키지 팝업 클래스
/// </summary>
public class UIPopupChampionshipPackage : UIPopupBase
{
    /// <summary>
    /// 챔피언십 시작 패키지 팝업 인스턴스
    /// </summary>
    private static UIPopupChampionshipPackage _instance;

    /// <summary>
    /// 패키지 UI 클래스
    /// </summary>
    private UIShopChampionshipPackage uiShopChampionshipPackage;

    /// <summary>
    /// 챔피언십 시작 패키지 팝업 인스턴스 프로퍼티
    /// </summary>
    public static UIPopupChampionshipPackage instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ResourceManager.instance.LoadResource<UIPopupChampionshipPackage>("UIPopup/UIPopupChampionshipPackage");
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

        uiShopChampionshipPackage = null;
    }

    /// <summary>
    /// 열기 함수
    /// </summary>
    public void Open()
    {
        base.Open();

        // The package is shown only when the event entry exists and is non-null; otherwise the
        // popup closes right after opening.
        if (GameData.eventDataDic.ContainsKey("EVT_CHAMPIONPACKAGE") && GameData.eventDataDic["EVT_CHAMPIONPACKAGE"] != null)
        {
            // The package panel is created once and re-parented under this popup, then reused on
            // later opens.
            if (uiShopChampionshipPackage == null)
            {
                uiShopChampionshipPackage = ResourceManager.instance.LoadResource<UIShopChampionshipPackage>("UIPanel/UIShopChampionshipPackage");
                uiShopChampionshipPackage.transform.parent = this.transform;
                // The local transform is reset after re-parenting, so the panel sits 25 units
                // below the centre at normal scale and rotation.
                uiShopChampionshipPackage.transform.localPosition = new Vector3(0, -25, 0);
                uiShopChampionshipPackage.transform.localEulerAngles = Vector3.zero;
                uiShopChampionshipPackage.transform.localScale = Vector3.one;
            }

            uiShopChampionshipPackage.RefreshDatas();

            // The description colour is overridden after RefreshDatas, so the refresh cannot
            // replace it.
            uiShopChampionshipPackage.lblDesc.color = Util.HexToColor("8E989CFF");
        }
        else
        {
            Close();
        }
    }
}
