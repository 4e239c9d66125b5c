using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The camp, its card trade and the unlock announcement, in the lobby against the server stand-in.</summary>
public class CampTests : ServerTest
{
	/// <summary>
	/// Parsed once for each test instance; tests edit this copy, and OpenCamp saves it over the
	/// server's account file.
	/// </summary>
	readonly JObject account = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "account.json")));

	/// <summary>Signs in on the account as changed, opens the lobby and the camp, and lets its previews load.</summary>
	UICampPanel OpenCamp()
	{
		File.WriteAllText(accountFile, account.ToString());
		StartServer();
		EssentialObjectManager boot = EssentialObjectManager.instance;
		SignInAsGuest();
		OpenLobby();
		Lobby.instance.GoCamp(string.Empty);
		Wait(1f);
		return Lobby.instance.uiCampPanel;
	}

	void Tap(Component c)
	{
		// The assert message names the object that took no touch.
		Assert.True(UICamera.Tap(c.gameObject), c.name + " takes no touch");
	}

	/// <summary>Taps go and waits for the server's reply to be handled.</summary>
	void TapAndWait(Component c, Func<bool> done)
	{
		Tap(c);
		// RunUntil stops as soon as done holds. The further 0.1 second of frames lets the screens
		// refresh after the value changes.
		RunUntil(done);
		Wait(0.1f);
	}

	static UIPreviewCamp Preview(UICampPanel camp, string costume)
	{
		// Searches every preview under the circle scroll by costume id. A missing preview throws,
		// so the failure names it.
		foreach (UIPreviewCamp preview in camp.uiCircleScroll.GetComponentsInChildren<UIPreviewCamp>())
		{
			if (preview.id == costume) return preview;
		}
		throw new Exception("no preview " + costume);
	}

	static UICircleScrollCamp Carousel(int count, int page, UICircleScrollBase.OnCompleteScroll onComplete)
	{
		// A bare carousel whose contents are its children in order, so Content(scroll, i) is item
		// i.
		UICircleScrollCamp scroll = new GameObject("Carousel").AddComponent<UICircleScrollCamp>();
		for (int i = 0; i < count; i++)
		{
			new GameObject("Content " + i).AddComponent<UICircleScrollContent>().transform.parent = scroll.transform;
		}
		scroll.Init(page, null, null, onComplete, null, new UICircleScrollOption { radiusX = 300f, radiusY = 100f, pivotY = -50f, minScale = 0.5f, maxScale = 1f, addMaxScale = 0.2f });
		return scroll;
	}

	static UICircleScrollContent Content(UICircleScrollCamp scroll, int index)
	{
		return scroll.transform.GetChild(index).GetComponent<UICircleScrollContent>();
	}

	/// <summary>A finger drags across the carousel from the middle of the screen by dx of its width and lets go.</summary>
	static void Flick(UICircleScrollCamp scroll, float dx)
	{
		// The press starts at mid-screen and the drag ends dx of the screen width away. On a
		// screen 1000 wide, -0.05 moves 50 pixels left.
		UICamera.lastEventPosition = new Vector2(Screen.width * 0.5f, 0f);
		scroll.Press(true);
		UICamera.lastEventPosition = new Vector2(Screen.width * (0.5f + dx), 0f);
		scroll.Drag(false);
		scroll.Press(false);
		// Three seconds let the snap finish before the page is read.
		Wait(3f);
	}

	[Fact]
	public void TheCarouselWrapsItsPagesAndSnapsAFlickToTheNextPage()
	{
		int completed = 0;
		UICircleScrollCamp scroll = Carousel(5, 3, () => completed++);

		// Five items sit 72 degrees apart (360 / 5), counted from the current page. Item 4 is one
		// step on, at 72, and item 1 is three steps on, (1 - 3 + 5) × 72 = 216.
		Assert.Equal(3, scroll.GetNowPage());
		Assert.Equal(0f, Content(scroll, 3).GetAngle());
		Assert.Equal(72f, Content(scroll, 4).GetAngle());
		Assert.Equal(216f, Content(scroll, 1).GetAngle());
		// The front item sits at x 0 at the pivot's y of -50, with scale maxScale 1 plus
		// addMaxScale 0.2.
		Assert.Equal(0f, Content(scroll, 3).transform.localPosition.x, 3);
		Assert.Equal(-50f, Content(scroll, 3).transform.localPosition.y, 3);
		Assert.Equal(1.2f, Content(scroll, 3).GetScale(), 3);
		// Item 1 at 216 degrees is farther back than item 4 at 72, so it is smaller.
		Assert.True(Content(scroll, 1).GetScale() < Content(scroll, 4).GetScale());
		Assert.Equal(0, completed);

		// A small leftward flick moves on one page and fires onComplete once.
		Flick(scroll, -0.05f);
		Assert.False(scroll.IsScrolling());
		Assert.Equal(4, scroll.GetNowPage());
		Assert.Equal(1, completed);

		Flick(scroll, -0.05f);
		// From page 4 the next flick wraps to page 0. Item 4 then sits four steps on, 4 × 72 =
		// 288.
		Assert.Equal(0, scroll.GetNowPage());
		Assert.Equal(0f, Content(scroll, 0).GetAngle());
		Assert.Equal(288f, Content(scroll, 4).GetAngle());

		// A rightward flick goes back from 0 to 4; each of the three flicks fired onComplete once.
		Flick(scroll, 0.05f);
		Assert.Equal(4, scroll.GetNowPage());
		Assert.Equal(3, completed);
	}

	[Fact]
	public void TappingAPreviewBringsItToTheFrontAndShowsItsObject()
	{
		UICampPanel camp = OpenCamp();
		Assert.Equal("Camp", camp.lblCampMode.text);
		Assert.True(camp.btnChar.isOn);
		// Substring(5) drops the five-letter face prefix, as in "Face_C001_C2".
		Assert.Equal("C001_C2", camp.btnChar.sprFace.spriteName.Substring(5));
		Assert.Equal(0, camp.uiCircleScroll.GetNowPage());
		Assert.True(camp.uiCampLevelUp.gameObject.activeSelf);

		// Tapping C003_C1, which is not yet open, brings its preview to the front, shows its card
		// and puts the unlock panel in place of level-up.
		Tap(Preview(camp, "C003_C1"));
		Wait(3f);

		Assert.Equal(2, camp.uiCircleScroll.GetNowPage());
		Assert.Equal(0f, Preview(camp, "C003_C1").GetComponent<UICircleScrollContent>().GetAngle());
		Assert.Equal("Mira", camp.uiCampDetail.uiCard.lblName.text);
		Assert.Equal("2/10", camp.uiCampDetail.uiCard.lblExp.text);
		Assert.True(camp.uiCampUnlock.gameObject.activeSelf);
		Assert.False(camp.uiCampLevelUp.gameObject.activeSelf);
		Assert.Equal("Clear stage A03 three times.", camp.uiCampUnlock.lblDesc.text);
		Assert.Equal("2/3", camp.uiCampUnlock.lblProgress.text);
		// With progress at 2 of 3 the unlock button takes no touch, and the chosen character stays
		// C001_C2.
		Assert.False(UICamera.Tap(camp.uiCampUnlock.btnUnlock.gameObject));
		Assert.Equal("C001_C2", GameData.curPlaySetting.character);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void CardTradeCountsStopAtTheCardsNeededTheCardsHeldAndTheCrystalsHeld()
	{
		account["player"]["CRYSTAL"] = 250;
		UICampPanel camp = OpenCamp();
		Tap(camp.btnRide);
		Wait(1f);
		Assert.Equal("5/10", camp.uiCampDetail.uiCard.lblExp.text);
		Tap(camp.uiCampDetail.btnCardTrade);
		Wait(0.1f);
		UIPopupCardTrade trade = UIPopupCardTrade.instance;
		Assert.True(trade.gameObject.activeSelf);
		// The ride tab opens on the level 7 Skateboard, which holds 5 of the 10 cards needed.
		Assert.Equal("Lv7 Skateboard", trade.lblName.text);

		Tap(trade.btnIncrease);
		Assert.Equal("1", trade.lblTradeCardCount.text);
		// Each bought card costs 100 crystals and adds one to the card exp, so 5/10 becomes 6/10.
		Assert.Equal("100", trade.lblPurchasePrice.text);
		Assert.Equal("6/10", trade.lblExp.text);

		// The larger step would go past what 250 crystals pay for. At 100 a card the count stops
		// at 2 (200), and the popup explains why.
		Tap(trade.btnIncrease2);
		Assert.Equal("2", trade.lblTradeCardCount.text);
		Assert.Equal("200", trade.lblPurchasePrice.text);
		Assert.Equal("Not enough crystals.", UISystemPopup.instance.lblText.text);
		UICamera.Tap(UISystemPopup.instance.btnOk.gameObject);

		Tap(trade.btnDecrease2);
		Tap(trade.btnDecrease2);
		// Going down, the count stops at -5, the five cards held. Selling them all yields 100
		// crystals and leaves 0/10.
		Assert.Equal("-5", trade.lblTradeCardCount.text);
		Assert.Equal("100", trade.lblSellPrice.text);
		Assert.Equal("0/10", trade.lblExp.text);
		Assert.True(trade.objSell.activeSelf);
		Assert.False(trade.objPurchase.activeSelf);

		Tap(trade.btnSell);
		Assert.Equal("Sell 5 Skateboard card(s) for 100 crystals?", UISystemPopup.instance.lblText.text);
		TapAndWait(UISystemPopup.instance.btnOk, () => GameData.crystal != 250);
		// 250 held plus 100 from the sale.
		Assert.Equal(350, GameData.crystal);
		Assert.Equal("0/10", camp.uiCampDetail.uiCard.lblExp.text);
		Assert.False(trade.gameObject.activeSelf);
		Assert.True(UIGlobalCurrency.instance.gameObject.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void HoldingIncreaseRepeatsUpToTheCardsNeededAndBuyingSpendsCrystals()
	{
		UICampPanel camp = OpenCamp();
		Tap(camp.btnRide);
		Wait(1f);
		Tap(camp.uiCampDetail.btnCardTrade);
		Wait(0.1f);
		UIPopupCardTrade trade = UIPopupCardTrade.instance;

		// A hold, not a tap: the press repeats only after a delay, so nothing has counted at 0.2
		// seconds and 2 to 4 steps have by 0.6 seconds.
		UICamera.Notify(trade.btnIncrease.gameObject, "OnPress", true);
		Wait(0.2f);
		Assert.Equal("0", trade.lblTradeCardCount.text);
		Wait(0.4f);
		int held = int.Parse(trade.lblTradeCardCount.text);
		Assert.InRange(held, 2, 4);
		Wait(2f);
		UICamera.Notify(trade.btnIncrease.gameObject, "OnPress", false);
		// Released after 2.6 seconds, the count stays at 5, the cards still needed (10 - 5 held),
		// however long the hold lasts; 5 × 100 = 500 crystals.
		Assert.Equal("5", trade.lblTradeCardCount.text);
		Assert.Equal("500", trade.lblPurchasePrice.text);

		Tap(trade.btnPurchase);
		Assert.Equal("Buy 5 Skateboard card(s) for 500 crystals?", UISystemPopup.instance.lblText.text);
		int crystal = GameData.crystal;
		TapAndWait(UISystemPopup.instance.btnOk, () => GameData.crystal != crystal);

		Assert.Equal(crystal - 500, GameData.crystal);
		// 5 held plus 5 bought makes 10, and the ride's preview then shows its badge.
		Assert.Equal(10, GameData.GetRideData("R001").cardCount);
		Assert.Equal("10/10", camp.uiCampDetail.uiCard.lblExp.text);
		Assert.True(Preview(camp, "R001_C1").objBadge.activeSelf);
		// The trade popup closes by itself within three seconds after the purchase.
		Wait(3f);
		Assert.False(trade.gameObject.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void ALevelUpSpendsTheCardsAndGoldAndRefreshesThePanelAndClosingSendsTheTeams()
	{
		// 11 cards against the 10 needed allow one level-up from Lv7.
		account["rides"]["R001"]["card"] = 11;
		UICampPanel camp = OpenCamp();
		Tap(camp.btnRide);
		Wait(1f);
		Assert.Equal("Lv7", camp.uiCampDetail.uiCard.lblLevel.text);
		Assert.Equal("2,100", camp.uiCampLevelUp.uiPrice.lblCount.text);
		Assert.Equal("Icon_Currency_GOLD", camp.uiCampLevelUp.sprPrice.spriteName);

		int gold = GameData.gold;
		// The level-up costs 2,100 gold. Spending 10 of the 11 cards leaves 1 toward the 12 that
		// Lv8 needs, so the button turns off and the next price is 2,400.
		TapAndWait(camp.uiCampLevelUp.btnLevelUp, () => GameData.gold != gold);

		Assert.Equal(gold - 2100, GameData.gold);
		Assert.Equal(8, GameData.GetRideData("R001").level);
		Assert.Equal("Lv8", camp.uiCampDetail.uiCard.lblLevel.text);
		Assert.Equal("1/12", camp.uiCampDetail.uiCard.lblExp.text);
		Assert.Equal("2,400", camp.uiCampLevelUp.uiPrice.lblCount.text);
		Assert.False(camp.uiCampLevelUp.btnLevelUp.isEnabled);
		Assert.True(camp.UIEffectLevelUp.gameObject.activeSelf);

		// Choosing team 2 shows its character at once but changes curTeamIndex only after GoBack
		// closes the camp.
		Tap(camp.btnTeam2);
		Wait(1f);
		Assert.True(camp.btnChar.isOn);
		Assert.Equal("C002_C1", camp.btnChar.sprFace.spriteName.Substring(5));
		Assert.Equal(0, GameData.curTeamIndex);
		Lobby.instance.GoBack();
		RunUntil(() => GameData.curTeamIndex == 1);
		Assert.False(camp.gameObject.activeSelf);
		Assert.Equal("C002_C1", GameData.curPlaySetting.character);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AnUnlockShowsTheAnnouncementWithThePictureOfTheObject()
	{
		UICampPanel camp = OpenCamp();
		Tap(camp.btnRide);
		Wait(1f);
		Tap(Preview(camp, "R002_C1"));
		Wait(3f);
		// 12 of the 10 needed, so the rocket can be unlocked.
		Assert.Equal("12/10", camp.uiCampUnlock.lblProgress.text);

		TapAndWait(camp.uiCampUnlock.btnUnlock, () => GameData.GetRideData("R002").isOpen);

		UIGlobalUnLock unlock = UIGlobalUnLock.instance;
		Assert.True(unlock.gameObject.activeSelf);
		Assert.Equal("Unlocked!", unlock.lblTitle.text);
		Assert.Equal("Ride - Rocket", unlock.lblObjectName.text);
		Assert.Equal("The rocket is yours to ride.", unlock.lblObjectDesc.text);
		// The announcement's picture is found by matching its texture against the render textures.
		// Its preview must be the unlocked ride, lowered by 60.
		UIRenderTexture picture = Array.Find(RenderTextureManager.instance.GetComponentsInChildren<UIRenderTexture>(), x => x.GetRenderTexture() == unlock.uiTexture.mainTexture);
		Assert.Equal("R002_C1", picture.uiPreview.id);
		Assert.Equal(new Vector3(0f, -60f, 0f), picture.uiPreview.transform.localPosition);
		// The badge is checked 1.5 seconds into the announcement.
		Wait(1.5f);
		Assert.True(unlock.objBadge.activeSelf);

		// Behind the announcement, the camp has already switched to the new ride at Lv1 and shows
		// its face.
		Assert.True(camp.uiCampLevelUp.gameObject.activeSelf);
		Assert.Equal("Lv1", camp.uiCampDetail.uiCard.lblLevel.text);
		Assert.Equal("R002_C1", camp.btnRide.sprFace.spriteName.Substring(5));
		Tap(unlock.btnClose);
		Assert.False(unlock.gameObject.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AnAwakeningTakesItsCardsAndPutsOnTheCostumeItBrings()
	{
		// C002 is set to level 10 with 31 cards and awaiting awakening, which the card shows as 31
		// against 30.
		JObject bolt = (JObject)account["characters"]["C002"];
		bolt["level"] = 10;
		bolt["card"] = 31;
		bolt["needAwaken"] = true;
		UICampPanel camp = OpenCamp();
		Tap(Preview(camp, "C002_C1"));
		Wait(3f);
		Assert.True(camp.uiCampAwaken.gameObject.activeSelf);
		Assert.Equal("31/30", camp.uiCampDetail.uiCard.lblExp.text);

		TapAndWait(camp.uiCampAwaken.btnAwaken, () => GameData.GetCharacterData("C002").IsNeedAwakening() == false);

		// 31 - 30 leaves 1 card. The costume the awakening brings, C002_C2, is announced and put
		// on.
		Assert.Equal(1, GameData.GetCharacterData("C002").cardCount);
		Assert.True(camp.uiCampLevelUp.gameObject.activeSelf);
		Assert.Equal("New costume!", UIGlobalUnLock.instance.lblTitle.text);
		Assert.Equal("Bolt in Blue", UIGlobalUnLock.instance.lblCostumeName.text);
		Assert.Equal("Score +2%", UIGlobalUnLock.instance.lblScoreBonusDesc.text);
		Assert.True(camp.btnChar.sprFace.spriteName.EndsWith("C002_C2"));
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AClosedCostumeWithAPriceIsBoughtAndPutOn()
	{
		UICampPanel camp = OpenCamp();
		// The knight costume is found in the costume list by its face sprite.
		UIContentCampCostume knight = Array.Find(camp.uiCampCostume.GetComponentsInChildren<UIContentCampCostume>(), x => x.sprFace.spriteName == "Face_C001_C3");
		Tap(knight);
		Assert.Equal("Buy Dash the Knight for 50 Ruby?", UISystemPopup.instance.lblText.text);
		int ruby = GameData.ruby;
		// Paying 50 rubies opens the costume, announces it and puts it on.
		TapAndWait(UISystemPopup.instance.btnOk, () => GameData.ruby != ruby);

		Assert.Equal(ruby - 50, GameData.ruby);
		Assert.True(GameData.GetCostumeData("C001_C3").isOpen);
		Assert.Equal("Dash the Knight", UIGlobalUnLock.instance.lblCostumeName.text);
		Assert.Equal("Face_C001_C3", camp.btnChar.sprFace.spriteName);
		Assert.True(knight.objOn.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheFirstCampVisitClearsTheCampTutorialAndPlaysItsDialogue()
	{
		// Only the start tutorial is done, so this camp visit counts as the first.
		account["completedTutorials"] = new JArray("TUTO_START");
		UICampPanel camp = OpenCamp();
		// The camp tutorial is marked done on entry, while its dialogue is still playing.
		RunUntil(() => GameData.IsCompletedTutorial("TUTO_CAMP"));
		UIDialoguePanel dialogue = DialogueManager.instance.uiDialoguePanel;
		Assert.True(dialogue.gameObject.activeInHierarchy);
		Assert.Equal("Guide", dialogue.dialogueBox.lblName.text);
		Wait(1.5f);

		Tap(dialogue.btnSkip);
		Wait(1f);
		Assert.False(dialogue.gameObject.activeInHierarchy);
		// After the skip, the camp is left on its opening state: character tab, page 0.
		Assert.True(camp.btnChar.isOn);
		Assert.Equal(0, camp.uiCircleScroll.GetNowPage());
		Assert.Empty(EngineLoop.exceptions);
	}
}
