/*
 * Open picks the first page from the name given, then walks PAGES once from there, wrapping round.
 * It moves each page under the scroll view as its last child, so the children end up in walk
 * order. Event pages show only when their event key is in GameData.eventDataDic, and only pages
 * that show go into pageTypes. RefreshPanel walks pageTypes to fill each page. The scroll view and
 * shop keeper are set up only after the pages are ordered and filled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: a ring of pages (UIShopScrollView) for the card boxes, the costume and special boxes,
/// the packages, gold (shoes too) and ruby, with the shop keeper beside it. An event's page shows
/// only while the event runs. Open turns the ring so that the page asked for comes first.
/// </summary>
public class UIShopPanel : UIPanelBase
{
	public enum ShopType
	{
		CARD,
		COSTUMEBOX,
		SPECIALBOX,
		COSTUMEPACKAGE,
		RANKUPBONUS,
		IMAGEPACKAGE1,
		IMAGEPACKAGE2,
		IMAGEPACKAGE3,
		GOLD,
		RUBY,
		SHOE,
	}

	// Pages in ring order; shoes are sold on the gold page.
	private static readonly ShopType[] PAGES = { ShopType.CARD, ShopType.COSTUMEBOX, ShopType.SPECIALBOX, ShopType.COSTUMEPACKAGE, ShopType.RANKUPBONUS,
		ShopType.IMAGEPACKAGE1, ShopType.IMAGEPACKAGE2, ShopType.IMAGEPACKAGE3, ShopType.GOLD, ShopType.RUBY };

	/// <summary>
	/// Only the pages listed here depend on an event; CARD, GOLD and RUBY always show.
	/// </summary>
	private static readonly Dictionary<ShopType, string> PAGE_EVENTS = new Dictionary<ShopType, string>
	{
		{ ShopType.COSTUMEBOX, EventData.EVT_COSTUMEBOX },
		{ ShopType.SPECIALBOX, EventData.EVT_SPECIALBOX },
		{ ShopType.COSTUMEPACKAGE, EventData.EVT_COSTUMEPACKAGE },
		{ ShopType.RANKUPBONUS, EventData.EVT_RANKUPBONUS },
		{ ShopType.IMAGEPACKAGE1, EventData.EVT_IMAGEPACKAGE1 },
		{ ShopType.IMAGEPACKAGE2, EventData.EVT_IMAGEPACKAGE2 },
		{ ShopType.IMAGEPACKAGE3, EventData.EVT_IMAGEPACKAGE3 },
	};

	public UIShopScrollView uiScrollView;
	public UIShopNpc uiShopNpc;

	public GameObject objCardPage;
	public UIShopCardProduct[] uiCardProducts;
	public UIShopCostumeBox uiShopCostumeBox;
	public UIShopCostumeBox uiShopSpecialBox;
	public UIShopCostumePackage uiShopCostumePackage;
	public UIShopRankUpBonus uiShopRankUpBonus;
	public UIShopImagePackage uiShopImagePackage1;
	public UIShopImagePackage uiShopImagePackage2;
	public UIShopImagePackage uiShopImagePackage3;
	public UIShopGold uiShopGold;
	public UIShopRuby uiShopRuby;

	private List<ShopType> pageTypes = new List<ShopType>();

	/// <summary>
	/// shopType_p names a ShopType; an empty or unknown one opens the card page.
	/// </summary>
	public void Open(string shopType_p)
	{
		Open();

		ShopType first = Util.ParseEnum(shopType_p, ShopType.CARD);
		// SHOE has no entry in PAGES. IndexOf would give -1, and (-1 + 0) % PAGES.Length is a
		// negative index.
		if (first == ShopType.SHOE)
			first = ShopType.GOLD;

		pageTypes.Clear();
		int start = System.Array.IndexOf(PAGES, first);
		for (int i = 0; i < PAGES.Length; i++)
		{
			// Worked order: opening GOLD (index 8) gives GOLD, RUBY, CARD, COSTUMEBOX and so on,
			// ending with IMAGEPACKAGE3.
			ShopType type = PAGES[(start + i) % PAGES.Length];
			GameObject page = GetPage(type);
			page.transform.parent = uiScrollView.transform;
			// Each page is moved to the end in walk order, so the page asked for ends up first
			// among these children and the last page walked ends up last.
			page.transform.SetAsLastSibling();

			bool isOpen = !PAGE_EVENTS.ContainsKey(type) || GameData.eventDataDic.ContainsKey(PAGE_EVENTS[type]);
			page.SetActive(isOpen);
			if (isOpen)
				pageTypes.Add(type);
		}

		RefreshPanel();
		uiScrollView.Init(null);
		uiShopNpc.Init("UI_SHOP_NPC", true);
	}

	public override void RefreshPanel()
	{
		for (int i = 0; i < pageTypes.Count; i++)
		{
			switch (pageTypes[i])
			{
				case ShopType.CARD:
					// Price j goes to card slot j. Slots beyond the price list are disabled, and
					// prices beyond the slots are not shown.
					List<PriceData> prices = GameData.GetPriceDatas(GameData.PRICE_SHOP_PRODUCT);
					for (int j = 0; j < uiCardProducts.Length; j++)
					{
						if (j < prices.Count)
							uiCardProducts[j].RefreshData(prices[j]);
						else
							uiCardProducts[j].Disable();
					}
					break;
				case ShopType.COSTUMEBOX:
					uiShopCostumeBox.RefreshData(true);
					break;
				case ShopType.SPECIALBOX:
					uiShopSpecialBox.RefreshData(false);
					break;
				case ShopType.COSTUMEPACKAGE:
					uiShopCostumePackage.RefreshDatas();
					break;
				case ShopType.RANKUPBONUS:
					uiShopRankUpBonus.RefreshData();
					break;
				case ShopType.IMAGEPACKAGE1:
				case ShopType.IMAGEPACKAGE2:
				case ShopType.IMAGEPACKAGE3:
					// The three image pages share one component type and each is passed its own
					// ShopType, so a single method serves all three.
					GetPage(pageTypes[i]).GetComponent<UIShopImagePackage>().RefreshData(pageTypes[i]);
					break;
				case ShopType.GOLD:
					uiShopGold.RefreshData();
					break;
				case ShopType.RUBY:
					uiShopRuby.RefreshData();
					break;
			}
		}
	}

	private GameObject GetPage(ShopType type_p)
	{
		switch (type_p)
		{
			case ShopType.COSTUMEBOX: return uiShopCostumeBox.gameObject;
			case ShopType.SPECIALBOX: return uiShopSpecialBox.gameObject;
			case ShopType.COSTUMEPACKAGE: return uiShopCostumePackage.gameObject;
			case ShopType.RANKUPBONUS: return uiShopRankUpBonus.gameObject;
			case ShopType.IMAGEPACKAGE1: return uiShopImagePackage1.gameObject;
			case ShopType.IMAGEPACKAGE2: return uiShopImagePackage2.gameObject;
			case ShopType.IMAGEPACKAGE3: return uiShopImagePackage3.gameObject;
			case ShopType.GOLD: return uiShopGold.gameObject;
			case ShopType.RUBY: return uiShopRuby.gameObject;
		}
		// Any type without a case above, CARD included, gets the card page.
		return objCardPage;
	}
}
