using UnityEngine;

/// <summary>
/// Levelling the shown object up: its cards and the price (in game currency) of the next level.
/// The button works once the cards are held; a short price is told by the price check.
/// </summary>
public class UICampLevelUp : MonoBehaviour
{
	public UILabel lblLevelUp;
	public UISprite sprPrice;
	public UICurrency uiPrice;
	public UICustomButton btnLevelUp;

	private ObjectBaseData objData;

	private void OnDestroy()
	{
		lblLevelUp = null;
		sprPrice = null;
		uiPrice = null;
		btnLevelUp = null;
		objData = null;
	}

	private void Start()
	{
		btnLevelUp.SetDelegateOnClick(OnClickLevelUp);
	}

	private void OnClickLevelUp(GameObject go)
	{
		PriceData price = objData.GetLevelUpPriceData();
		if (GameData.IsEnoughPrice(price))
		{
			WebServer.instance.SendObjectLevelUp(objData.id, price.priceData, OnCompleteLevelUp);
		}
	}

	private void OnCompleteLevelUp()
	{
		Lobby.instance.RefreshMenuDatas();
		Lobby.instance.uiCampPanel.RefreshDatasAfterLevelUp();
	}

	public void RefreshData(ObjectBaseData data_p)
	{
		objData = data_p;
		gameObject.SetActive(true);

		PriceData price = data_p.GetLevelUpPriceData();
		lblLevelUp.text = TextDataManager.instance.GetText("UI_CAMP_LEVEL_UP");
		sprPrice.spriteName = UIUtil.GetCurrencyIconSpriteName(price.priceType);
		uiPrice.Init(price.priceValue);
		btnLevelUp.isEnabled = data_p.cardCount >= data_p.GetLevelUpRequireCardCount();
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
