using UnityEngine;

/// <summary>
/// The championship packages: the bronze, silver and gold tiers of EVT_CHAMPIONPACKAGE, one
/// product each; a tier the event lacks is hidden.
/// </summary>
public class UIShopChampionshipPackage : MonoBehaviour
{
	private static readonly string[] TIERS = { ChampionshipPackageEventData.BRONZE_PRD, ChampionshipPackageEventData.SILVER_PRD, ChampionshipPackageEventData.GOLD_PRD };

	public UILabel lblDesc;
	public UIShopChampionshipPackageProduct[] uiProducts;

	public void RefreshDatas()
	{
		ChampionshipPackageEventData data = GameData.eventDataDic[EventData.EVT_CHAMPIONPACKAGE] as ChampionshipPackageEventData;

		lblDesc.text = TextDataManager.instance.GetText("UI_SHOP_CHAMPIONSHIP_PACKAGE_DESC");

		for (int i = 0; i < uiProducts.Length; i++)
		{
			ChampionshipPackage package = null;
			if (i < TIERS.Length && data.championshipPackages.TryGetValue(TIERS[i], out package))
			{
				uiProducts[i].gameObject.SetActive(true);
				uiProducts[i].RefreshData(package, OnCompletePurchasePackage);
			}
			else
			{
				uiProducts[i].gameObject.SetActive(false);
			}
		}
	}

	void OnCompletePurchasePackage()
	{
		Lobby.instance.RefreshMenuDatas();
		RefreshDatas();
	}
}
