/*
 * Refreshes each gold product slot with the gold price entry at its index.
 */
using UnityEngine;

public class UIShopGold : MonoBehaviour 
{

	public UIShopGoldProduct[] uiProducts;

	public void RefreshData()
	{
		for(int i = 0; i < uiProducts.Length; i++)
		{
				uiProducts[i].RefreshData(GameData.GetGoldPriceDatas()[i]);
		}
	}

}
