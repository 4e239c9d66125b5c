using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bought or received box opening: the currencies it cost or gave count to their new amounts
/// (UIGlobalCurrency), the gold and ruby it gave burst out as coins (UIBounceCoinMaker), then its
/// cards open in UIGlobalOpenCard, which offers to buy the box again at priceData. The popup
/// closes by itself.
/// </summary>
public class UIPopupOpenBox : UIPopupBase
{
	public enum BoxType
	{
		Shop,
	}

	private const float OPEN_SEC = 0.6f;
	private const float BURST_SEC = 1.6f;

	private static UIPopupOpenBox _instance;
	public static UIPopupOpenBox instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupOpenBox>("UIPopup/UIPopupOpenBox");
			}
			return _instance;
		}
	}

	public UISprite sprBox;
	public UIEffect openEff;
	public UIBounceCoinMaker uiBounceCoinMaker;
	public BounceCurrencyOptions bounceOption = new BounceCurrencyOptions();

	private List<OpenBoxResultData> resultDatas;
	private PriceData priceData;
	private List<KickCoinData> kickCoinDatas = new List<KickCoinData>();

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	public void Open(BoxType boxType_p, List<OpenBoxResultData> resultDatas_p, PriceData priceData_p = null)
	{
		Open();

		// Copied, as the next reply refills GameData.openBoxResultDatas.
		resultDatas = new List<OpenBoxResultData>(resultDatas_p);
		priceData = priceData_p;

		// The currencies the box gave, from the reply that opened it.
		kickCoinDatas.Clear();
		if (GameData.changed_Gold > 0)
			kickCoinDatas.Add(new KickCoinData(BounceCoinData.GOLD, GameData.changed_Gold));
		if (GameData.changed_Ruby > 0)
			kickCoinDatas.Add(new KickCoinData(BounceCoinData.RUBY, GameData.changed_Ruby));

		sprBox.spriteName = "Img_Box_" + boxType_p;
		uiBounceCoinMaker.Disable();
		if (GameData.isChangedCurrency)
			UIGlobalCurrency.instance.OpenWithCenterNotice(null, null, TextDataManager.instance.GetText("POPUP_OPEN_BOX_NOTICE"));

		StopCoroutine("OpenBoxProcess");
		StartCoroutine("OpenBoxProcess");
	}

	private IEnumerator OpenBoxProcess()
	{
		openEff.Init();
		openEff.StartEffect();
		yield return new WaitForSeconds(OPEN_SEC);

		for (int i = 0; i < kickCoinDatas.Count; i++)
		{
			uiBounceCoinMaker.Init(kickCoinDatas[i], bounceOption, false);
			yield return new WaitForSeconds(BURST_SEC);
		}
		uiBounceCoinMaker.Disable();

		Close();
		if (resultDatas.Count > 0)
			UIGlobalOpenCard.instance.Open(resultDatas, true, priceData);
	}

	public override void CloseByEscape()
	{
	}
}
