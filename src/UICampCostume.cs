/*
 * RefreshData grows a pool of rows cloned from the hidden template uiContentSrc, one for each
 * sorted costume, and disables the rows left over. It then sets the bonus label from the row whose
 * id matches the equipped code. Each row calls OnSelectCostume back. An open costume goes straight
 * to the camp panel. Buying first asks for confirmation, then sends the request, and its callback
 * refreshes the lobby menus and the camp panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shown object's costumes, the one worn lit, with the worn one's score bonus. An open costume
/// is put on; a closed one with a price (C_PriceDatas COSTUME) can be bought, any other is told to
/// come from boxes and awakening.
/// </summary>
public class UICampCostume : MonoBehaviour
{
	public UIContentCampCostume uiContentSrc;
	public UIGrid grid;
	public UILabel lblBonus;

	private List<UIContentCampCostume> uiContents = new List<UIContentCampCostume>();

	private void OnDestroy()
	{
		uiContentSrc = null;
		grid = null;
		lblBonus = null;
		uiContents.Clear();
	}

	public void RefreshData(ObjectBaseData data_p, string equippedCode_p)
	{
		List<CostumeData> costumes = data_p.GetSortedCostumeDatas();
		uiContentSrc.gameObject.SetActive(false);
		// Rows are only ever added, so a later call with fewer costumes reuses the first rows and
		// disables the rest in the loop below.
		while (uiContents.Count < costumes.Count)
		{
			UIContentCampCostume uiContent = Instantiate(uiContentSrc);
			uiContent.transform.parent = uiContentSrc.transform.parent;
			uiContent.transform.localScale = Vector3.one;
			uiContent.name = "UIContentCampCostume: " + uiContents.Count;
			uiContents.Add(uiContent);
		}

		// Cleared first so that no bonus shows when none of the costumes is the equipped one.
		lblBonus.text = string.Empty;
		for (int i = 0; i < uiContents.Count; i++)
		{
			if (i < costumes.Count)
			{
				uiContents[i].RefreshData(costumes[i], OnSelectCostume);
				uiContents[i].SetToggle(costumes[i].id == equippedCode_p);
				if (costumes[i].id == equippedCode_p)
				{
					lblBonus.text = costumes[i].GetCostumeAbilityDesc();
				}
			}
			else
			{
				uiContents[i].Disable();
			}
		}
		grid.Reposition();
	}

	private void OnSelectCostume(CostumeData costumeData_p)
	{
		if (costumeData_p.isOpen)
		{
			Lobby.instance.uiCampPanel.RefreshCostume(costumeData_p.id);
			return;
		}

		PriceData price = GameData.GetPriceData(GameData.PRICE_COSTUME, costumeData_p.id);
		if (price == null)
		{
			UISystemPopup.instance.Open(TextDataManager.instance.GetText("UI_CAMP_COSTUME_LOCKED"));
		}
		else if (GameData.IsEnoughPrice(price))
		{
			UISystemPopup.instance.Open(TextDataManager.instance.GetText("UI_CAMP_COSTUME_PURCHASE_CONFIRM", UIUtil.GetCostumeNameText(costumeData_p.id), price.priceValue, UIUtil.GetCurrencyText(price.priceType)), null, () => {
				WebServer.instance.SendOpenCostume(costumeData_p.id, price.priceData, () => {
					Lobby.instance.RefreshMenuDatas();
					Lobby.instance.uiCampPanel.RefreshDatasAfterPurchaseCostume(costumeData_p.id);
				});
			});
		}
	}
}
