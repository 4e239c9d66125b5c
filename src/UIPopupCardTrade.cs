using System.Collections;
using UnityEngine;

/// <summary>
/// 트레이드 팝업
/// </summary>
public class UIPopupCardTrade : UIPopupBase
{
    /// <summary>
    /// 선수 트레이드 인스턴스
    /// </summary>
    private static UIPopupCardTrade _instance;
    /// <summary>
    /// 타이틀 레이블
    /// </summary>
    public UILabel lblTitle;
    /// <summary>
    /// 배경 이미지
    /// </summary>
    public UISprite sprBackground;
    /// <summary>
    /// 얼굴 표시 이미지
    /// </summary>
    public UISprite sprFace;
    /// <summary>
    /// 선수 카드 레이블
    /// </summary>
    public UILabel lblMyCardText;
    /// <summary>
    /// 선수 이름 레이블
    /// </summary>
    public UILabel lblName;
    /// <summary>
    /// 선수 경험치 슬라이더
    /// </summary>
    public UISlider sldExp;
    /// <summary>
    /// 선수 경험치 레이블
    /// </summary>
    public UILabel lblExp;
    /// <summary>
    /// 변화량 레이블
    /// </summary>
    public UILabel lblChanged;
    /// <summary>
    /// 카드 설정 레이블
    /// </summary>
    public UILabel lblCardSetting;
    /// <summary>
    /// 카드 거래 레이블
    /// </summary>
    public UILabel lblTradeCardCount;
    /// <summary>
    /// 카드 거래량 스케일 트윈
    /// </summary>
    public TweenScale tweenTradeCardCount;
    /// <summary>
    /// 감소 버튼
    /// </summary>
    public UICustomButton btnDecrease;
    /// <summary>
    /// 감소 버튼2
    /// </summary>
    public UICustomButton btnDecrease2;
    /// <summary>
    /// 증가 버튼
    /// </summary>
    public UICustomButton btnIncrease;
    /// <summary>
    /// 증가 버튼2
    /// </summary>
    public UICustomButton btnIncrease2;
    /// <summary>
    /// 일반 상태 UI
    /// </summary>
    public GameObject objNormal;
    /// <summary>
    /// 일반 상태 설명 레이블
    /// </summary>
    public UILabel lblNormalDesc;
    /// <summary>
    /// 구매 상태 UI
    /// </summary>
    public GameObject objPurchase;
    /// <summary>
    /// 구매 상태 설명 레이블
    /// </summary>
    public UILabel lblPurchaseDesc;
    /// <summary>
    /// 구매 상태 설명2 레이블
    /// </summary>
    public UILabel lblPurchaseDesc2;
    /// <summary>
    /// 구매 버튼
    /// </summary>
    public UICustomButton btnPurchase;
    /// <summary>
    /// 구매 레이블
    /// </summary>
    public UILabel lblPurchase;
    /// <summary>
    /// 구매 금액 레이블
    /// </summary>
    public UILabel lblPurchasePrice;
    /// <summary>
    /// 판매 상태 UI
    /// </summary>
    public GameObject objSell;
    /// <summary>
    /// 판매 상태 설명 레이블
    /// </summary>
    public UILabel lblSellDesc;
    /// <summary>
    /// 판매 상태 설명2 레이블
    /// </summary>
    public UILabel lblSellDesc2;
    /// <summary>
    /// 판매 버튼
    /// </summary>
    public UICustomButton btnSell;
    /// <summary>
    /// 판매 레이블
    /// </summary>
    public UILabel lblSell;
    /// <summary>
    /// 판매 금액 레이블
    /// </summary>
    public UILabel lblSellPrice;
    /// <summary>
    /// UI 오브젝트
    /// </summary>
    public GameObject objUI;
    /// <summary>
    /// 구매 UI 이펙트
    /// </summary>
    public UIEffect uiEffectPurchase;
    /// <summary>
    /// 판매 UI 이펙트
    /// </summary>
    public UIEffect uiEffectSell;
    /// <summary>
    /// 이펙트 오브젝트
    /// </summary>
    public GameObject objEffect;
    /// <summary>
    /// 스킵 버튼
    /// </summary>
    public UICustomButton btnSkip;
    /// <summary>
    /// 카드1 오른쪽 이펙트
    /// </summary>
    public UIEffect uiEffectCard1;
    /// <summary>
    /// 카드2 왼쪽 이펙트
    /// </summary>
    public UIEffect uiEffectCard2;
    /// <summary>
    /// 카드3 오른쪽 왼쪽 이펙트
    /// </summary>
    public UIEffect uiEffectCard3;
    /// <summary>
    /// 카드4 왼쪽 이펙트
    /// </summary>
    public UIEffect uiEffectCard4;
    /// <summary>
    /// 오브젝트 기본 데이터
    /// </summary>
    private ObjectBaseData objData;
    /// <summary>
    /// 획득 가능 카드 수
    /// </summary>
    private int acquireableCount;
    /// <summary>
    /// 현재 거래 수
    /// </summary>
    private int nowTradeCount;
    /// <summary>
    /// 자동 적용 여부
    /// </summary>
    private bool isAutomatic;
    /// <summary>
    /// 자동 적용 값
    /// </summary>
    private int automaticValue;
    /// <summary>
    /// 자동 적용 시간
    /// </summary>
    private float automaticSec;
    /// <summary>
    /// 가격 데이터
    /// </summary>
    private PriceData priceData;
    /// <summary>
    /// Shared timing and position scratch values for PurchaseEffectProcess; the two easing phases
    /// reuse them, so only one run of that coroutine may be live at a time.
    /// </summary>
    private float totalSec;
    private float startTime;
    private float endTime;
    private float timeRate;
    private Vector3 tmpPos;
    /// <summary>
    /// 색상 상태
    /// </summary>
    private int colorState;
    /// <summary>
    /// 다음 색상 배경
    /// </summary>
    private Color afterColorBg;
    /// <summary>
    /// 다음 색상 경험치
    /// </summary>
    private Color afterColorExp;
    /// <summary>
    /// 선수 트레이드 인스턴스 프로퍼티
    /// </summary>
    public static UIPopupCardTrade instance
    {
        // Loads the popup prefab lazily on first access and caches it until OnDestroy clears the
        // reference.
        get
        {
            if (_instance == null)
            {
                _instance = ResourceManager.instance.LoadResource<UIPopupCardTrade>("UIPopup/UIPopupCardTrade");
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

        // Clearing the cached reference lets the next instance access load a fresh copy instead of
        // returning a destroyed object.
        _instance = null;
    }

    /// <summary>
    /// 초기화 함수
    /// </summary>
	protected override void Start()
    {
        base.Start();

        btnDecrease.SetDelegateOnClick(OnClickDecrease);
        // Removing before adding keeps one press handler per button, even if Start runs again on
        // the same object.
        UIEventListener.Get(btnDecrease.gameObject).onPress -= OnPressDecrease;
        UIEventListener.Get(btnDecrease.gameObject).onPress += OnPressDecrease;

        btnDecrease2.SetDelegateOnClick(OnClickDecrease2);
        UIEventListener.Get(btnDecrease2.gameObject).onPress -= OnPressDecrease2;
        UIEventListener.Get(btnDecrease2.gameObject).onPress += OnPressDecrease2;

        btnIncrease.SetDelegateOnClick(OnClickIncrease);
        UIEventListener.Get(btnIncrease.gameObject).onPress -= OnPressIncrease;
        UIEventListener.Get(btnIncrease.gameObject).onPress += OnPressIncrease;

        btnIncrease2.SetDelegateOnClick(OnClickIncrease2);
        UIEventListener.Get(btnIncrease2.gameObject).onPress -= OnPressIncrease2;
        UIEventListener.Get(btnIncrease2.gameObject).onPress += OnPressIncrease2;

        btnPurchase.SetDelegateOnClick(OnClickPurchase);

        btnSell.SetDelegateOnClick(OnClickSell);

        btnSkip.SetDelegateOnClick(OnClickSkip);
    }

    #region Button Funcs
    /// <summary>
    /// 감소 버튼 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickDecrease(GameObject go)
    {
        // Any pending hold-to-repeat is cancelled first, so a click never runs alongside an
        // automatic change.
        ResetAutomaticChange();

        // Going below the owned count is allowed here; RefreshDetails clamps it back.
        nowTradeCount--;

        RefreshDetails();
    }

    /// <summary>
    /// 감소 2 버튼 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickDecrease2(GameObject go)
    {
        ResetAutomaticChange();

        nowTradeCount -= 10;

        RefreshDetails();
    }

    /// <summary>
    /// 감소 버튼 눌림 함수
    /// </summary>
    /// <param name="go"></param>
    /// <param name="state"></param>
    private void OnPressDecrease(GameObject go, bool state)
    {
        // Both press and release cancel the running repeat; only a press starts a new one.
        ResetAutomaticChange();
        
        if (state == true)
        {
            // Holding starts repeating after a 0.25 second delay, so a short tap counts only as
            // the click.
            StartCoroutine(CheckAutomaticProcess(false, 1));
        }
    }

    /// <summary>
    /// 감소 버튼2 눌림 함수
    /// </summary>
    /// <param name="go"></param>
    /// <param name="state"></param>
    private void OnPressDecrease2(GameObject go, bool state)
    {
        ResetAutomaticChange();

        if (state == true)
        {
            StartCoroutine(CheckAutomaticProcess(false, 10));
        }
    }

    /// <summary>
    /// 증가 버튼 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickIncrease(GameObject go)
    {
        ResetAutomaticChange();

        nowTradeCount++;

        RefreshDetails();
    }

    /// <summary>
    /// 증가 버튼2 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickIncrease2(GameObject go)
    {
        ResetAutomaticChange();

        nowTradeCount += 10;

        RefreshDetails();
    }

    /// <summary>
    /// 증가 버튼 눌림 함수
    /// </summary>
    /// <param name="go"></param>
    /// <param name="state"></param>
    private void OnPressIncrease(GameObject go, bool state)
    {
        ResetAutomaticChange();

        if (state == true)
        {
            StartCoroutine(CheckAutomaticProcess(true, 1));
        }
    }

    /// <summary>
    /// 증가 버튼2 눌림 함수
    /// </summary>
    /// <param name="go"></param>
    /// <param name="state"></param>
    private void OnPressIncrease2(GameObject go, bool state)
    {
        ResetAutomaticChange();

        if (state == true)
        {
            StartCoroutine(CheckAutomaticProcess(true, 10));
        }
    }

    /// <summary>
    /// 구매 버튼 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickPurchase(GameObject go)
    {
        // This checks the balance against a single card's price; the full total was already
        // limited to the balance in RefreshDetails.
        if (GameData.crystal >= priceData.priceValue)
        {
            // A negative count means a sale, so the sell confirm negates it to show positive
            // amounts.
            UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_CARD_TRADE_PURCHASE_CONFIRM", UIUtil.GetObjectNameText(objData.id), nowTradeCount, nowTradeCount * priceData.priceValue), null, PurchaseCard);
        }
        else
        {
            UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_CARD_TRADE_NOT_ENOUGH_CRYSTAL"), null);
        }
    }

    /// <summary>
    /// 카드 구매 함수
    /// </summary>
    private void PurchaseCard()
    {
        // The cost string is the total crystal price, for example 3 cards at 100 crystals each
        // gives "CRYSTAL:300".
        WebServer.instance.SendPurchaseCard(objData.id, string.Format("CRYSTAL:{0}", nowTradeCount * priceData.priceValue), nowTradeCount, OnCompletePurchase);
    }

    /// <summary>
    /// 구매 성공 함수
    /// </summary>
    private void OnCompletePurchase()
    {
        Lobby.instance.RefreshMenuDatas();
        Lobby.instance.uiCampPanel.RefreshDatasAfterTradeCard();
        // After a purchase the popup stays open to play the card animation, and that animation
        // closes it.
        StartPurchaseEffect();
    }


    /// <summary>
    /// 판매 버튼 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickSell(GameObject go)
    {
        // nowTradeCount is negative in sell mode, so it is negated to show a positive card count
        // and payout.
        UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_CARD_TRADE_SELL_CONFIRM", UIUtil.GetObjectNameText(objData.id), -nowTradeCount, -nowTradeCount * priceData.priceValue), null, SellCard);
    }

    /// <summary>
    /// 카드 판매 함수
    /// </summary>
    private void SellCard()
    {
        // The server receives a positive number of cards to sell.
        WebServer.instance.SendSellCard(objData.id, -nowTradeCount, OnCompleteSell);
    }

    /// <summary>
    /// 판매 성공 함수
    /// </summary>
    private void OnCompleteSell()
    {
        Lobby.instance.RefreshMenuDatas();
        Lobby.instance.uiCampPanel.RefreshDatasAfterTradeCard();

        // A sale closes the popup at once and then shows the currency notice, with no animation.
        Close();
        UIGlobalCurrency.instance.OpenWithCenterNotice();
    }

    /// <summary>
    /// 스킵 버튼 클릭 함수
    /// </summary>
    /// <param name="go"></param>
    private void OnClickSkip(GameObject go)
    {
        // Started by name, so it can be stopped by name; this stops the animation before closing.
        StopCoroutine("PurchaseEffectProcess");

        Close();
    }
    #endregion
    /// <summary>
    /// 구매 이펙트 시작 함수
    /// </summary>
    private void StartPurchaseEffect()
    {
        // Restarting by name ensures only one animation run uses the shared timing fields.
        StopCoroutine("PurchaseEffectProcess");

        StartCoroutine("PurchaseEffectProcess");
    }

    /// <summary>
    /// 구매 이펙트 진행 함수
    /// </summary>
    /// <returns></returns>
    private IEnumerator PurchaseEffectProcess()
    {
        objEffect.gameObject.SetActive(true);
        uiEffectCard1.transform.localPosition = new Vector3(-150, 121, 0);
        uiEffectCard1.StartEffect(true);
        yield return new WaitForSeconds(0.4f);

        // The main UI is hidden 0.4 seconds in, after the first card effect has appeared.
        objUI.gameObject.SetActive(false);

        totalSec = 0.5f;
        startTime = Time.time;
        endTime = startTime + totalSec;

        tmpPos = uiEffectCard1.transform.localPosition;
        while (Time.time < endTime)
        {
            // The eased rate goes from 0 to 1 over totalSec and moves the card from x -150 to x
            // 50.
            timeRate = MathDatas.easeIn(Time.time - startTime, 0, 1, 1, totalSec);
            tmpPos.x = Mathf.Lerp(-150, 50, timeRate);
            uiEffectCard1.transform.localPosition = tmpPos;
            yield return null;
        }
        // The card is snapped to its end point, because the loop stops before reaching a rate of
        // exactly 1.
        uiEffectCard1.transform.localPosition = new Vector3(50, 121);

        yield return new WaitForSeconds(0.15f);
        uiEffectCard2.StartEffect(true);
        uiEffectCard3.transform.localPosition = new Vector3(50, 121);
        uiEffectCard3.StartEffect(true);

        totalSec = 0.5f;
        startTime = Time.time;
        endTime = startTime + totalSec;

        // The camp panel's card icon is turned into this popup's world space through viewport
        // coordinates, because the two panels use different cameras.
        var _cardPos = Lobby.instance.uiCampPanel.uiCampDetail.objCardIcon.transform.position;
        var _viewPortPos = Lobby.instance.uiCampPanel.GetCamera().WorldToViewportPoint(_cardPos);
        var _worldPos = GetCamera().ViewportToWorldPoint(_viewPortPos);
        var _beforeWorldPos = uiEffectCard3.transform.position;
        while (Time.time < endTime)
        {
            timeRate = MathDatas.easeIn(Time.time - startTime, 0, 1, 1, totalSec);
            // tmpPos keeps its z from the first phase; only x and y are interpolated in world
            // space.
            tmpPos.x = Mathf.Lerp(_beforeWorldPos.x, _worldPos.x, timeRate);
            tmpPos.y = Mathf.Lerp(_beforeWorldPos.y, _worldPos.y, timeRate);
            uiEffectCard3.transform.position = tmpPos;
            yield return null;
        }
        uiEffectCard3.transform.position = _worldPos;

        uiEffectCard4.transform.position = _worldPos;
        uiEffectCard4.StartEffect(true);
        yield return new WaitForSeconds(0.7f);

        // The popup closes itself when the purchase animation ends.
        Close();
    }

    /// <summary>
    /// 시작 함수
    /// </summary>
    /// <param name="data_p"></param>
    public void Open(ObjectBaseData data_p)
    {
        // The base Open runs before the data is set up; this overload always starts with a count
        // of zero.
        Open();

        objData = data_p;

        if (objData.IsNeedAwakening() == true)
        {
            // The purchase cap is the card count for the next step, whether that step is awakening
            // or level-up.
            acquireableCount = data_p.GetAwakenRequireCardCount();
        }
        else
        {
            acquireableCount = data_p.GetLevelUpRequireCardCount();
        }

        nowTradeCount = 0;

        // -1 marks "no colour state yet", so the first refresh applies its colours at once instead
        // of fading.
        colorState = -1;

        objUI.gameObject.SetActive(true);
        objEffect.gameObject.SetActive(false);

        uiEffectPurchase.Init();
        uiEffectSell.Init();
        uiEffectCard1.Init();
        uiEffectCard2.Init();
        uiEffectCard3.Init();
        uiEffectCard4.Init();

        RefreshTextDatas();
        RefreshFace();
        RefreshDetails();
    }

    /// <summary>
    /// 텍스트 데이터 갱신 함수
    /// </summary>
    private void RefreshTextDatas()
    {
        lblTitle.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_TITLE");
        lblMyCardText.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_MY_CARD");
        lblCardSetting.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_CARD_SETTING");

        lblNormalDesc.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_DESC");

        lblPurchaseDesc.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_PURCHASE_DESC");
        lblPurchaseDesc2.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_PURCHASE_DESC2");
        lblPurchase.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_PURCHASE");

        lblSellDesc.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_SELL_DESC");
        lblSellDesc2.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_SELL_DESC2");
        lblSell.text = TextDataManager.instance.GetText("POPUP_CARD_TRADE_SELL");
    }

    /// <summary>
    /// 얼굴 표시 갱신 함수
    /// </summary>
    private void RefreshFace()
    {
        sprFace.atlas = UIUtil.GetFaceIconAtlas(objData.id);
        sprFace.spriteName = UIUtil.GetFaceIconSpriteName(objData.id + "_C1");

        lblName.text = string.Format("Lv{0} {1}", objData.level, UIUtil.GetObjectNameText(objData.id));
    }

    /// <summary>
    /// 상태 갱신 함수
    /// </summary>
    private void RefreshDetails()
    {
        // Preview of the owned count after the pending trade; it is clamped below before it is
        // displayed.
        int tmpCardCount = objData.cardCount + nowTradeCount;

        if (tmpCardCount < 0)
        {
            tmpCardCount = 0;
            // Selling can never exceed the owned cards, for example with 7 owned the count cannot
            // drop below -7.
            nowTradeCount = -objData.cardCount;
            ResetAutomaticChange();
        }
        else if (nowTradeCount > 0 && objData.cardCount >= objData.GetRequireCardCount())
        {
            tmpCardCount = objData.cardCount;
            nowTradeCount = 0;
            ResetAutomaticChange();
        }
        else if (nowTradeCount > 0 && tmpCardCount > acquireableCount)
        {
            tmpCardCount = acquireableCount;
            // Buying is capped at the requirement, for example with 4 owned and a cap of 10, at
            // most 6 can be bought.
            nowTradeCount = acquireableCount - objData.cardCount;
            ResetAutomaticChange();
        }

        // The price table follows the sign of the count: positive buys, negative sells, zero has
        // no price.
        if (nowTradeCount > 0)
        {
            priceData = GameData.GetCardPurchasePriceData();
        }
        else if (nowTradeCount < 0)
        {
            priceData = GameData.GetCardSellPriceData();
        }
        else
        {
            priceData = null;
        }

        // The order matters here: priceData is non-null only because nowTradeCount > 0 selected
        // the purchase table above.
        if (nowTradeCount > 0 && nowTradeCount * priceData.priceValue > GameData.crystal)
        {
            // The count is reduced to what the player can afford, for example 250 crystals at 100
            // each gives 2 cards.
            var _tradeCount = Mathf.RoundToInt(GameData.crystal / priceData.priceValue);

            tmpCardCount = objData.cardCount + _tradeCount;
            nowTradeCount = _tradeCount;
            ResetAutomaticChange();

            UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_CARD_TRADE_NOT_ENOUGH_CRYSTAL"), null);
        }

        // A locked card shows only a raw count; the bar fills only once it is open.
        if (objData.isOpen == false)
        {
            sldExp.value = 0;
            lblExp.text = string.Format("x{0}", tmpCardCount); 
        }
        else if (objData.IsNeedAwakening() == true)
        {
            sldExp.value = (float)tmpCardCount / (float)objData.GetAwakenRequireCardCount();
            lblExp.text = string.Format("{0}/{1}", tmpCardCount, objData.GetAwakenRequireCardCount());
        }
        else
        {
            sldExp.value = (float)tmpCardCount / (float)objData.GetLevelUpRequireCardCount();
            lblExp.text = string.Format("{0}/{1}", tmpCardCount, objData.GetLevelUpRequireCardCount());
        }

        lblTradeCardCount.text = nowTradeCount.ToString();
        // The count tween replays only while the count is non-zero.
        if (nowTradeCount != 0)
        {
            tweenTradeCardCount.ResetToBeginning();
            tweenTradeCardCount.PlayForward();
        }

        objNormal.gameObject.SetActive(false);
        objPurchase.gameObject.SetActive(false);
        objSell.gameObject.SetActive(false);

        if (nowTradeCount > 0)
        {
            // The mode effects are restarted only when switching into this mode, so repeated steps
            // do not replay them.
            if (colorState == -1 || colorState != 1)
            {
                uiEffectPurchase.StartEffect(true);
                uiEffectSell.StopEffect();
            }
            // Colours change at once on the first refresh or when the mode stays the same, and
            // fade only when the mode switches.
            RefreshWidgetColorSmoothly(Util.HexToColor("12ad87"), Util.HexToColor("57da2f"), colorState == -1 || colorState == 1);

            colorState = 1;

            lblChanged.text = string.Format("▲{0}", nowTradeCount);
            lblChanged.color = Util.HexToColor("90ff76");

            objPurchase.gameObject.SetActive(true);
            lblPurchasePrice.text = Util.GetCommaString(nowTradeCount * priceData.priceValue);
        }
        else if (nowTradeCount < 0)
        {
            if (colorState == -1 || colorState != 2)
            {
                uiEffectPurchase.StopEffect();
                uiEffectSell.StartEffect(true);
            }
            RefreshWidgetColorSmoothly(Util.HexToColor("f95150"), Util.HexToColor("ec744a"), colorState == -1 || colorState == 2);

            colorState = 2;

            // The count is already negative, so the label shows the minus sign after the arrow.
            lblChanged.text = string.Format("▼{0}", nowTradeCount);
            lblChanged.color = Util.HexToColor("feea40");

            objSell.gameObject.SetActive(true);
            lblSellPrice.text = Util.GetCommaString(-nowTradeCount * priceData.priceValue);

        }
        else
        {
            uiEffectPurchase.StopEffect();
            uiEffectSell.StopEffect();
            RefreshWidgetColorSmoothly(Util.HexToColor("2494d3"), Util.HexToColor("6289e4"), colorState == -1 || colorState == 0);

            colorState = 0;

            lblChanged.text = string.Empty;

            objNormal.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 색상 순차적으로 갱신 함수
    /// </summary>
    /// <param name="colorBg_p"></param>
    /// <param name="colorExp_p"></param>
    /// <param name="isImmediately_p"></param>
    private void RefreshWidgetColorSmoothly(Color colorBg_p, Color colorExp_p, bool isImmediately_p)
    {
        // A fade that is still running is stopped, so a newer target colour always wins.
        StopCoroutine("RefreshWidgetColorSmoothlyProcess");
        if (isImmediately_p)
        {
            sprBackground.color = colorBg_p;
            sldExp.foregroundWidget.color = colorExp_p;
        }
        else
        {
            afterColorBg = colorBg_p;
            afterColorExp = colorExp_p;

            StartCoroutine("RefreshWidgetColorSmoothlyProcess");
        }
    }

    /// <summary>
    /// 색상 순차적으로 진행 함수
    /// </summary>
    /// <returns></returns>
    private IEnumerator RefreshWidgetColorSmoothlyProcess()
    {
        // The colour fade lasts about 0.133 seconds with ease-in.
        var _totalSec = 0.133f;
        var _startTime = Time.time;
        var _endTime = _startTime + _totalSec;

        var _beforeColorBg = sprBackground.color;
        var _beforeColorExp = sldExp.foregroundWidget.color;

        while (Time.time < _endTime)
        {
            var _rate = MathDatas.easeIn(Time.time - _startTime, 0, 1, 1, _totalSec);

            var _r = Mathf.Lerp(_beforeColorBg.r, afterColorBg.r, _rate);
            var _g = Mathf.Lerp(_beforeColorBg.g, afterColorBg.g, _rate);
            var _b = Mathf.Lerp(_beforeColorBg.b, afterColorBg.b, _rate);

            // Only RGB is interpolated, so the alpha becomes 1 during the fade.
            sprBackground.color = new Color(_r, _g, _b);


            _r = Mathf.Lerp(_beforeColorExp.r, afterColorExp.r, _rate);
            _g = Mathf.Lerp(_beforeColorExp.g, afterColorExp.g, _rate);
            _b = Mathf.Lerp(_beforeColorExp.b, afterColorExp.b, _rate);

            sldExp.foregroundWidget.color = new Color(_r, _g, _b);
            yield return null;
        }

        // The final colours are set exactly, because the loop stops before reaching a rate of 1.
        sprBackground.color = afterColorBg;
        sldExp.foregroundWidget.color = afterColorExp;
    }

    /// <summary>
    /// 자동 반영 리셋 함수
    /// </summary>
    private void ResetAutomaticChange()
    {
        isAutomatic = false;

        // This stops every coroutine on the popup, including a running purchase animation or
        // colour fade, not only the repeat.
        StopAllCoroutines();
    }

    /// <summary>
    /// 자동 반영 확인 프로세스 함수
    /// </summary>
    /// <param name="isIncrease_p"></param>
    /// <param name="changeCount_p"></param>
    /// <returns></returns>
    private IEnumerator CheckAutomaticProcess(bool isIncrease_p, int changeCount_p)
    {
        yield return new WaitForSeconds(0.25f);

        isAutomatic = true;
        automaticValue = changeCount_p;
        // The repeat starts at one step every 0.15 seconds.
        automaticSec = 0.15f;

        if (isIncrease_p == true)
        {
            StartCoroutine("IncreaseProcess");
        }
        else
        {
            StartCoroutine("DecreaseProcess");
        }
    }

    /// <summary>
    /// 자동 반영 감소 프로세스 함수
    /// </summary>
    /// <returns></returns>
    private IEnumerator DecreaseProcess()
    {
        while (isAutomatic)
        {
            SystemPopupManager.instance.audioManager.PlaySound("SFX_COMMON_POSITIVE");

            nowTradeCount -= automaticValue;
            RefreshDetails();

            yield return new WaitForSeconds(automaticSec);

            // Each step shortens the interval by 10 percent. At the 0.05 second floor, the step
            // size doubles on every later tick, so long holds speed up a lot. Any overshoot is
            // clamped by RefreshDetails.
            automaticSec *= 0.9f;
            if (automaticSec < 0.05f)
            {
                automaticValue *= 2;
                automaticSec = 0.05f;
            }
        }
    }

    /// <summary>
    /// 자동 반영 증가 프로세스 함수
    /// </summary>
    /// <returns></returns>
    private IEnumerator IncreaseProcess()
    {
        while (isAutomatic)
        {
            SystemPopupManager.instance.audioManager.PlaySound("SFX_COMMON_POSITIVE");

            nowTradeCount += automaticValue;
            RefreshDetails();

            yield return new WaitForSeconds(automaticSec);

            // Speeds up the same way as DecreaseProcess.
            automaticSec *= 0.9f;
            if (automaticSec < 0.05f)
            {
                automaticValue *= 2;
                automaticSec = 0.05f;
            }
        }
    }
}
