/*
 * Drives the lobby shop end to end against an in-process server. Each test loads the Title scene,
 * signs in as a guest, opens the lobby on the named shop page, then taps controls and steps engine
 * frames until the UI or GameData changes. Purchases pass through the system popup's confirm.
 * GameData and the card-result popup are then checked against numbers from the account data. The
 * payment helper's answerPaid flag is static and shared by all tests. So the constructor resets
 * it, and only tests that set it see a paid store answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The shop in the lobby, signed in to the server stand-in started in-process with a copy of the account file.</summary>
public class ShopTests : ServerTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this runs before each one. Resetting
	/// answerPaid here keeps a paid answer set by one test from reaching the next.
	/// </summary>
	public ShopTests()
	{
		StartServer();
		GooglePaymentHelper.answerPaid = false;
	}

	/// <summary>
	/// Fails the test if UICamera.Tap reports that the tap did not land on the component's object.
	/// It then runs one frame so the tap's handlers take effect before the caller's next assertion.
	/// </summary>
	static void Tap(Component c)
	{
		Assert.True(UICamera.Tap(c.gameObject));
		EngineLoop.Frame();
	}

	/// <summary>The lobby, signed in as a guest with the account's data; the shop opened on the page shopType_p names.</summary>
	static UIShopPanel OpenShop(string shopType_p)
	{
		// Each Wait(0.1f) gives the freshly loaded scene, and then the opened shop, a tenth of a
		// second of frames before the next step relies on them.
		EngineLoop.LoadScene("Title");
		Wait(0.1f);
		SignInAsGuest();
		OpenLobby();
		Lobby.instance.GoShop(shopType_p);
		Wait(0.1f);
		// Single throws unless exactly one shop panel exists. The true argument includes inactive
		// panels, so a missing or duplicated panel fails here.
		return Lobby.instance.GetComponentsInChildren<UIShopPanel>(true).Single();
	}

	/// <summary>
	/// Adds the card counts across all four data lists, so one card gained of any kind raises the
	/// total by one. The box tests compare it before and after a purchase.
	/// </summary>
	static int TotalCards()
	{
		return GameData.characterDataList.Sum(x => x.cardCount) + GameData.rideDataList.Sum(x => x.cardCount)
			+ GameData.petDataList.Sum(x => x.cardCount) + GameData.capsuleDataList.Sum(x => x.cardCount);
	}

	/// <summary>
	/// Without the true argument, GetComponentsInChildren skips inactive objects, so only result
	/// cards currently shown are counted.
	/// </summary>
	static List<UIGlobalOpenCardResult> ShownCards()
	{
		return UIGlobalOpenCard.instance.GetComponentsInChildren<UIGlobalOpenCardResult>().ToList();
	}

	[Fact]
	public void PricesShowAsTheirKindsSay()
	{
		// An empty page name opens the shop on its default page. The assertions below read product
		// slots by index, so they depend on the order of products in the account data.
		UIShopPanel shop = OpenShop("");

		// Card boxes (FREEBOX, GOLDBOX, RUBYBOX): a game-currency price shows its icon and amount; the
		// best box priced in tickets shows the free label with the tickets held instead.
		UIShopCardProduct goldBox = shop.uiCardProducts[1];
		Assert.Equal("Gold Box", goldBox.lblTitle.text);
		Assert.Equal("Icon_Currency_GOLD", goldBox.sprPrice.spriteName);
		Assert.Equal("3,000", goldBox.lblPrice.text);
		Assert.False(goldBox.lblFree.gameObject.activeSelf);
		UIShopCardProduct bestBox = shop.uiCardProducts[2];
		Assert.False(bestBox.lblPrice.gameObject.activeSelf);
		Assert.Equal("Free x1", bestBox.lblFree.text);
		// With this account's data, the fourth card slot is expected to stay hidden.
		Assert.False(shop.uiCardProducts[3].gameObject.activeSelf);

		// Gold page: the amount bought, a bonus badge only with a text, the price in ruby.
		UIShopGoldProduct gold = shop.uiShopGold.uiProducts[1];
		Assert.Equal("x10,000", gold.lblValue.text);
		Assert.True(gold.objBadge.activeSelf);
		Assert.Equal("10%", gold.lblBadge.text);
		Assert.Equal("Icon_Currency_RUBY", gold.sprPrice.spriteName);
		Assert.Equal("30", gold.lblPrice.text);
		UIShopGoldProduct shoes = shop.uiShopGold.uiProducts[3];
		Assert.Equal("Icon_Currency_SHOE_Big", shoes.sprProduct.spriteName);
		Assert.False(shoes.objBadge.activeSelf);

		// Ruby page: a "%" text is a bonus badge, another text a first-purchase badge, a cash price its currency sign.
		UIShopRubyProduct[] rubies = shop.uiShopRuby.uiProducts;
		Assert.Equal("x12", rubies[0].lblRubyValue.text);
		Assert.Equal("Icon_Badge_FirstPurchase", rubies[0].sprBadge.spriteName);
		Assert.Equal("FIRST", rubies[0].lblBadge2.text);
		Assert.Equal("Double rubies on your first purchase", rubies[0].lblBonus.text);
		Assert.Equal("Icon_Badge_Bonus", rubies[1].sprBadge.spriteName);
		Assert.Equal("10%", rubies[1].lblBadge.text);
		Assert.False(rubies[2].objBadge.activeSelf);
		Assert.Equal("Icon_Cash_KRW", rubies[2].sprPrice.spriteName);
		Assert.Equal("₩11,000", rubies[2].lblPrice.text);
		Assert.Equal("Bonus included", shop.uiShopRuby.lblDesc2.text);

		// Event pages show while their events run.
		Assert.True(shop.uiShopCostumeBox.gameObject.activeSelf);
		Assert.Equal("₩3,300", shop.uiShopImagePackage1.lblPrice.text);
		Assert.False(shop.uiShopImagePackage2.gameObject.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AGameCurrencyBoxOpensItsCardsAndCostsItsPrice()
	{
		UIShopPanel shop = OpenShop("");
		// Gold and the card total are snapshotted first, so the box's cost and yield can be
		// measured as differences.
		int gold = GameData.gold, cards = TotalCards();

		Tap(shop.uiCardProducts[1].btnPurchase);
		// The confirm text shows the price ungrouped (3000), while the shop label showed it
		// grouped (3,000).
		Assert.Equal("Buy Gold Box for 3000 Gold?", UISystemPopup.instance.lblText.text);
		Tap(UISystemPopup.instance.btnOk);
		// Waits on the gold change itself rather than a fixed time, then on the open-box popup
		// closing.
		RunUntil(() => GameData.gold != gold);
		Assert.True(UIPopupOpenBox.instance.gameObject.activeSelf);
		// The currency bar shows the spend as a signed, grouped amount.
		Assert.Equal("-3,000", UIGlobalCurrency.instance.lblGoldGain.text);
		RunUntil(() => !UIPopupOpenBox.instance.gameObject.activeSelf);

		Assert.Equal(gold - 3000, GameData.gold);
		// Here a 3,000-gold box yields exactly one card, so the total becomes cards + 1.
		Assert.Equal(cards + 1, TotalCards());
		// After 1.5 seconds the result cards are expected to be dealt, so they can be counted.
		Wait(1.5f);
		List<UIGlobalOpenCardResult> shown = ShownCards();
		Assert.Single(shown);
		// Close stays hidden until the card is flipped. With one card, a single flip brings up
		// both Close and the buy-again button.
		Assert.False(UIGlobalOpenCard.instance.btnClose.gameObject.activeSelf);

		Tap(shown[0].btnFlip);
		Wait(1f);
		Assert.True(shown[0].IsFlipped());
		Assert.True(UIGlobalOpenCard.instance.btnClose.gameObject.activeSelf);
		Assert.True(UIGlobalOpenCard.instance.btnPurchase.gameObject.activeSelf);
		Tap(UIGlobalOpenCard.instance.btnClose);
		Assert.False(UIGlobalOpenCard.instance.gameObject.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheGoldABoxGivesBurstsOutAsCoinsBeforeItsCardsOpen()
	{
		UIShopPanel shop = OpenShop("");
		int gold = GameData.gold;

		// Slot 0 is the account's free box. Buying it adds 500 gold instead of charging, which is
		// why gold ends at gold + 500.
		Tap(shop.uiCardProducts[0].btnPurchase);
		Tap(UISystemPopup.instance.btnOk);
		RunUntil(() => GameData.gold != gold);
		// At 0.9 seconds the coin burst is mid-flight, so at least one coin is expected above its
		// origin.
		Wait(0.9f);

		UIBounceCoinMaker maker = UIPopupOpenBox.instance.uiBounceCoinMaker;
		Assert.Equal(gold + 500, GameData.gold);
		Assert.Equal("+500", maker.lblValue.text);
		Assert.Equal("Gold", maker.lblType.text);
		// 500 gold is five coins of 100, thrown up and falling back.
		List<UIBounceCoin> coins = maker.GetComponentsInChildren<UIBounceCoin>().Where(x => x != maker.bounceCoinSrc).ToList();
		Assert.Equal(5, coins.Count);
		Assert.Contains(coins, x => x.transform.localPosition.y > 0);
		// The third argument of Assert.Equal is the decimal precision, so each coin's scale must
		// match 0.7 to three places.
		Assert.All(coins, x => Assert.Equal(0.7f, x.transform.localScale.x, 3));

		// Two more seconds lets the open-box popup close and its single card result appear.
		Wait(2f);
		Assert.False(UIPopupOpenBox.instance.gameObject.activeSelf);
		Assert.Single(ShownCards());
		// The free box is taken: the page shows its next price (the account's "then") without reopening.
		Assert.Equal("Icon_Currency_GOLD", shop.uiCardProducts[0].sprPrice.spriteName);
		Assert.Equal("1,000", shop.uiCardProducts[0].lblPrice.text);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AnUnpaidRubyPurchaseShowsTheStoresAnswerAndLeavesTheCurrencies()
	{
		// Passing the enum's name opens the shop straight on the RUBY page.
		UIShopPanel shop = OpenShop(UIShopPanel.ShopType.RUBY.ToString());
		int ruby = GameData.ruby, gold = GameData.gold, crystal = GameData.crystal;

		Tap(shop.uiShopRuby.uiProducts[1].btnPurchase);
		RunUntil(() => UISystemPopup.instance.gameObject.activeSelf);
		// For a guest account, the store flow first shows this warning, which must be confirmed.
		Assert.Equal("Purchases made as a guest may be lost.\nBuy anyway?", UISystemPopup.instance.lblText.text);
		Tap(UISystemPopup.instance.btnOk);
		// With answerPaid false, the store answer comes back declined, and its reason is shown in
		// parentheses under the error text.
		Wait(0.5f);

		Assert.Equal("The payment was not completed.\n(Payment declined)", UISystemPopup.instance.lblText.text);
		Assert.True(UISystemPopup.instance.gameObject.activeSelf);
		// The three currencies are compared as one array, so any single change fails the check.
		Assert.Equal(new[] { ruby, gold, crystal }, new[] { GameData.ruby, GameData.gold, GameData.crystal });

		// The server holds the same: a new INIT brings the currencies back unchanged.
		bool done = false;
		// SendInit's callback sets done, and RunUntil steps frames until it does. A fresh INIT
		// reloads the currencies from the server's side.
		WebServer.instance.SendInit(() => done = true);
		RunUntil(() => done);
		Assert.Equal(new[] { ruby, gold, crystal }, new[] { GameData.ruby, GameData.gold, GameData.crystal });
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void APaidRubyPurchaseIsGrantedByTheServerOnce()
	{
		UIShopPanel shop = OpenShop(UIShopPanel.ShopType.RUBY.ToString());
		int ruby = GameData.ruby;

		// This test never resets answerPaid before its second purchase, yet it expects that
		// purchase to be declined. So it expects one paid answer to be used up by one purchase.
		GooglePaymentHelper.answerPaid = true;
		Tap(shop.uiShopRuby.uiProducts[1].btnPurchase);
		RunUntil(() => UISystemPopup.instance.gameObject.activeSelf);
		Tap(UISystemPopup.instance.btnOk);
		RunUntil(() => GameData.ruby != ruby);
		// Ruby product 1 grants 65 rubies when paid. Afterwards the popup is expected closed and
		// the currency bar shown.
		Assert.Equal(ruby + 65, GameData.ruby);
		Assert.False(UISystemPopup.instance.gameObject.activeSelf);
		Assert.True(UIGlobalCurrency.instance.gameObject.activeSelf);

		// The next one is unpaid again.
		Tap(shop.uiShopRuby.uiProducts[1].btnPurchase);
		RunUntil(() => UISystemPopup.instance.gameObject.activeSelf);
		Tap(UISystemPopup.instance.btnOk);
		Wait(0.5f);
		Assert.Equal("The payment was not completed.\n(Payment declined)", UISystemPopup.instance.lblText.text);
		Assert.Equal(ruby + 65, GameData.ruby);
	}

	[Fact]
	public void APackageTierIsForSaleOnlyWhenNotBoughtLockedOrExpired()
	{
		// The second argument is the tier's state. Empty or a positive LEFTSEC leaves the tier for
		// sale. LEFTSEC:-1, PURCHASED, LOCKED and EXPIRED each take it off sale.
		Assert.True(new ChampionshipPackage("ID=P|PRICE=CASH:KRW#1200", "").IsPossibleToPurchase());
		Assert.True(new ChampionshipPackage("ID=P|PRICE=CASH:KRW#1200", "LEFTSEC:600").IsPossibleToPurchase());
		Assert.False(new ChampionshipPackage("ID=P|PRICE=CASH:KRW#1200", "LEFTSEC:-1").IsPossibleToPurchase());
		Assert.False(new ChampionshipPackage("ID=P|PRICE=CASH:KRW#1200", "PURCHASED").IsPossibleToPurchase());
		Assert.False(new ChampionshipPackage("ID=P|PRICE=CASH:KRW#1200", "LOCKED").IsPossibleToPurchase());
		Assert.False(new ChampionshipPackage("ID=P|PRICE=CASH:KRW#1200", "EXPIRED").IsPossibleToPurchase());

		// The account's tiers: bronze bought, silver on a timer, gold locked.
		OpenShop("");
		// The package popup is opened directly rather than by a tap, after the shop has loaded the
		// account.
		UIPopupChampionshipPackage.instance.Open();
		Wait(0.1f);
		UIShopChampionshipPackageProduct[] tiers = UIPopupChampionshipPackage.instance.GetComponentsInChildren<UIShopChampionshipPackageProduct>();
		Assert.Equal(3, tiers.Length);
		Assert.True(tiers[0].objSoldOut.activeSelf);
		Assert.False(tiers[0].objPurchase.activeSelf);
		Assert.True(tiers[1].objPurchase.activeSelf);
		Assert.True(tiers[1].uiTimer.gameObject.activeSelf);
		Assert.Equal("₩5,900", tiers[1].lblPrice.text);
		Assert.True(tiers[2].objLock.activeSelf);
		// A locked tier's reward label is expected in the color parsed from this hex string.
		Assert.Equal(Util.HexToColor("959292"), tiers[2].lblReward.color);

		// Bought: the tier turns sold out with its rewards granted.
		int ruby = GameData.ruby;
		GooglePaymentHelper.answerPaid = true;
		Tap(tiers[1].btnPurchase);
		RunUntil(() => UISystemPopup.instance.gameObject.activeSelf);
		Tap(UISystemPopup.instance.btnOk);
		RunUntil(() => GameData.ruby != ruby);
		// Tier 1 grants 80 rubies. The tier objects found before the purchase are reused, so the
		// popup updates them in place rather than rebuilding them.
		Assert.Equal(ruby + 80, GameData.ruby);
		Wait(0.1f);
		Assert.True(tiers[1].objSoldOut.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AnOwnedCostumeCardLetsTheOtherCardsBeTappedAfterItsFlip()
	{
		OpenShop("");
		// Opens the card-result popup directly with two results built from result strings, without
		// buying a box.
		UIGlobalOpenCard.instance.Open(new List<OpenBoxResultData> { new OpenBoxResultData("COSTUME@C001_C2*1=1"), new OpenBoxResultData("CARD@C002*1=4") });
		Wait(2f);
		List<UIGlobalOpenCardResult> shown = ShownCards();
		Tap(shown[0].btnFlip);
		// The costume card gets three seconds after its flip, longer than a plain card's one,
		// before the second card is tapped.
		Wait(3f);
		Assert.True(shown[0].IsFlipped());

		Tap(shown[1].btnFlip);
		Wait(1f);
		Assert.True(shown[1].IsFlipped());
		Assert.True(UIGlobalOpenCard.instance.btnClose.gameObject.activeSelf);
	}
}
