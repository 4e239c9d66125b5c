/*
 * Checks how GameData takes in the server's JSON replies, which JsonFx deserializes into ToC_
 * reply types. The first reply goes through SetInitData and later ones through UpdateData, all
 * into the same static GameData state. Each test reads the results back through GameData lookups
 * and through the PriceData, MissionData and event objects built from the reply maps. Tests that
 * call Init start from InitJson. The others build their objects directly or set the few fields
 * they read themselves.
 */
using System.Collections.Generic;
using JsonFx.Json;
using Xunit;

public class PlayerDataTests : EngineTest
{
	/// <summary>
	/// Currency values arrive as strings and are read back as ints. C002 is listed before C001 so
	/// the first test can show the list's order does not follow the reply. C001 has needAwaken set,
	/// a fractional costume value and an empty first entry in selectedCostumes.
	/// </summary>
	const string InitJson = @"{
		""C_PlayerDatas"": {""GOLD"": ""1500"", ""RUBY"": ""30"", ""CRYSTAL"": ""250"", ""SHOE"": ""5"", ""EXP"": ""70"", ""LEVEL"": ""4"", ""NICKNAME"": ""runner""},
		""C_CharacterDatas"": {
			""C002"": {""level"": 0, ""card"": 3, ""levelUpCard"": 10},
			""C001"": {""level"": 9, ""maxLevel"": 30, ""card"": 12, ""levelUpCard"": 20, ""awakenCard"": 40, ""needAwaken"": true,
				""costumes"": {""C001_C1"": 0, ""C001_C2"": 2.5}, ""openCostumes"": [""C001_C1"", ""C001_C2""], ""selectedCostumes"": ["""", ""C001_C2""]}},
		""C_RideDatas"": {""R001"": {""level"": 1}},
		""C_PriceDatas"": {""CARD_TRADE"": {""PURCHASE"": {""price"": ""CRYSTAL:100""}, ""SELL"": {""price"": ""CRYSTAL:20""}}},
		""playSetting"": [{""character"": ""C001_C1"", ""ride"": ""R001_C1""}, {""character"": ""C001_C2""}],
		""selectPlaySetting"": 1,
		""completedTutorials"": [""TUTO_START""]
	}";

	static void Init(string json_p)
	{
		// Every test that needs a signed-in state starts here, so all of them work from the same
		// InitJson values.
		GameData.SetInitData(JsonReader.Deserialize<ToC_INIT>(json_p));
	}

	[Fact]
	public void InitFillsCurrenciesObjectsAndTheSelectedTeam()
	{
		Init(InitJson);

		// Each string field must come back as its int, e.g. "1500" for GOLD as 1500, and loading
		// the first reply must not count as a currency change.
		Assert.Equal(new[] { 1500, 30, 250, 5, 70, 4 }, new[] { GameData.gold, GameData.ruby, GameData.crystal, GameData.shoe, GameData.exp, GameData.level });
		Assert.False(GameData.isChangedCurrency);

		// The reply lists C002 first, yet the list must read C001, C002.
		Assert.Equal(new[] { "C001", "C002" }, GameData.characterDataList.ConvertAll(x => x.id));
		// A costume id, C001_C2, finds its character C001. C001 at level 9 is open, while C002 at
		// level 0 is not.
		CharacterData c1 = GameData.GetCharacterData("C001_C2");
		Assert.True(c1.isOpen);
		Assert.False(GameData.characterDataList[1].isOpen);
		Assert.True(c1.IsNeedAwakening());
		// With needAwaken set, the required count is C001's awakenCard of 40, not its levelUpCard
		// of 20.
		Assert.Equal(40, c1.GetRequireCardCount());
		// Costume values may be fractional: 2.5 must survive as a float.
		Assert.Equal(2.5f, GameData.GetCostumeData("C001_C2").GetAbilityValue());
		// GetObjectData must return the very object held in rideDataList.
		Assert.Same(GameData.rideDataList[0], GameData.GetObjectData("R001"));

		// selectPlaySetting 1 picks the second playSetting entry, whose character is C001_C2.
		Assert.Equal(1, GameData.curTeamIndex);
		Assert.Equal("C001_C2", GameData.curPlaySetting.character);
		Assert.Equal("C001_C2", c1.GetCurrentSelectedCostume());
		// selectedCostumes holds an empty string at slot 0, yet slot 0 reads C001_C1, the first
		// playSetting entry's character.
		Assert.Equal("C001_C1", c1.GetSelectedCostume(0));
		// The card trade's PURCHASE price "CRYSTAL:100" gives priceValue 100.
		Assert.Equal(100, GameData.GetCardPurchasePriceData().priceValue);
		Assert.True(GameData.IsCompletedTutorial("TUTO_START"));
		Assert.False(GameData.IsCompletedTutorial("TUTO_CAMP"));
	}

	[Fact]
	public void LaterRepliesMergeTheirMapsAndReportTheCurrencyChange()
	{
		Init(InitJson);

		// Crystal falls from 250 to 50, so changed_Crystal is 50 - 250 = -200. GOLD is absent
		// here, so it keeps 1500 and changed_Gold stays 0.
		GameData.UpdateData(JsonReader.Deserialize<ToC_PURCHASE_CARD>(@"{
			""C_PlayerDatas"": {""CRYSTAL"": ""50""},
			""C_CharacterDatas"": {""C002"": {""level"": 1, ""card"": 0}}}"));

		Assert.True(GameData.isChangedCurrency);
		Assert.Equal(-200, GameData.changed_Crystal);
		Assert.Equal(0, GameData.changed_Gold);
		Assert.Equal(1500, GameData.gold);
		// C002's level going from 0 to 1 opens it. C001, absent from this reply, keeps its card
		// count of 12, so the maps merge per key.
		Assert.True(GameData.GetCharacterData("C002").isOpen);
		Assert.Equal(12, GameData.GetCharacterData("C001").cardCount);

		// A reply that changed nothing leaves what the one before changed; one that changed other
		// data than the currencies tells no currency change.
		GameData.UpdateData(new ToC_SHOE_TICK());
		Assert.Equal(-200, GameData.changed_Crystal);
		GameData.UpdateData(JsonReader.Deserialize<ToC_PURCHASE_CARD>(@"{""C_CharacterDatas"": {""C002"": {""level"": 2, ""card"": 0}}}"));
		Assert.False(GameData.isChangedCurrency);
		Assert.Equal(50, GameData.crystal);
	}

	[Fact]
	public void PriceStringsGiveFreeSoldOutCashOrCurrencyPrices()
	{
		// The price string decides the kind. FREE and SOLD_OUT become flags, and "TYPE:amount"
		// gives a currency and a value. "CASH:currency#amount" keeps the amount as the string cash
		// and leaves priceValue at 0.
		PriceData free = new PriceData("BOX", new P_Price { price = "FREE" });
		PriceData soldOut = new PriceData("BOX", new P_Price { price = "SOLD_OUT" });
		PriceData cash = new PriceData("RUBY_1", new P_Price { price = "CASH:KRW#1200", product = "RUBY:100" });
		PriceData ruby = new PriceData("BOX", new P_Price { price = "RUBY:30" });

		Assert.True(free.isFree);
		Assert.Equal(string.Empty, free.priceType);
		Assert.True(soldOut.isSoldOut);
		Assert.Equal("CASH", cash.priceType);
		Assert.Equal("KRW", cash.cashType);
		Assert.Equal("1200", cash.cash);
		Assert.Equal(0, cash.priceValue);
		Assert.Equal("RUBY", ruby.priceType);
		Assert.Equal(30, ruby.priceValue);

		// 30 rubies meet a price of 30 exactly, while 29 fall short. Free and cash prices pass
		// here, and the sold-out one does not.
		GameData.ruby = 30;
		Assert.True(GameData.IsEnoughPrice(ruby, true));
		Assert.True(GameData.IsEnoughPrice(free, true));
		Assert.True(GameData.IsEnoughPrice(cash, true));
		Assert.False(GameData.IsEnoughPrice(soldOut, true));
		GameData.ruby = 29;
		GameData.gold = 0;
		Assert.False(GameData.IsEnoughPrice(ruby, true));
		// The two-argument constructor builds a GOLD price of 1 directly, which fails once gold is
		// 0.
		Assert.False(GameData.IsEnoughPrice(new PriceData("GOLD", 1), true));
	}

	[Fact]
	public void MissionRewardIsClaimableOnceTheGoalIsReachedUntilItTimesOut()
	{
		// id is the key up to ':' and uniqueId the whole key. The first reward pair sets
		// rewardType and rewardValue (GOLD, 100), and the EXP and GXP pairs fill rewardExp and
		// rewardGXP. A ";COMPLETE" suffix marks the reward as taken. isReceptible needs prog at
		// goal (3 of 3) and the reward not yet taken.
		MissionData done = new MissionData("M_1:7", new P_Mission { reward = "GOLD:100,EXP:5,GXP:2", goal = 3, prog = 3, leftSec = 10 });
		MissionData short1 = new MissionData("M_2", new P_Mission { reward = "RUBY:1", goal = 3, prog = 2, leftSec = 10 });
		MissionData received = new MissionData("M_3", new P_Mission { reward = "RUBY:1;COMPLETE", goal = 3, prog = 3, leftSec = 10 });

		Assert.Equal("M_1", done.id);
		Assert.Equal("M_1:7", done.uniqueId);
		Assert.Equal("GOLD", done.rewardType);
		Assert.Equal(100, done.rewardValue);
		Assert.Equal(5, done.rewardExp);
		Assert.Equal(2, done.rewardGXP);
		Assert.True(done.isReceptible);
		Assert.False(short1.isReceptible);
		Assert.True(received.isCompleted);
		Assert.False(received.isReceptible);

		// leftSec 10 counts from when the mission was built: after 9 s of waited time it is still
		// live, and after 11 s it has timed out.
		Wait(9f);
		Assert.False(done.isTimeOut);
		Wait(2f);
		Assert.True(done.isTimeOut);
	}

	[Fact]
	public void AnAchievementTimesOutOnlyWhenItsTimeIsUp()
	{
		// The clock moves 1 s before the achievement is built, and its 100 s count from then. As
		// the first pair, GXP becomes the reward type with value 3.
		Wait(1f);
		MissionData achievement = new MissionData("A_1", new P_Achievement { reward = "GXP:3,EXP:1", goal = 5, prog = 5, leftSec = 100 });

		Assert.Equal("GXP", achievement.rewardType);
		Assert.Equal(3, achievement.rewardValue);
		Assert.True(achievement.isReceptible);
		Assert.False(achievement.isTimeOut);
	}

	[Fact]
	public void TheMenuCountsClaimableMissionsAndAchievementsButNotGuildOrTimedOutOnes()
	{
		Init(InitJson);
		// Of the missions only M_1 counts: M_2 with leftSec 0 times out once a second has passed,
		// and GM_1 is left out. Of the achievements A_1 has reached its goal of 2 and A_2 stands
		// at 1, so the total is 1 + 1 = 2.
		GameData.UpdateData(JsonReader.Deserialize<ToC_REFRESH_MISSION_DATA>(@"{
			""C_MissionDatas"": {
				""M_1"": {""reward"": ""GOLD:10"", ""goal"": 1, ""prog"": 1, ""leftSec"": 600},
				""M_2"": {""reward"": ""GOLD:10"", ""goal"": 1, ""prog"": 1, ""leftSec"": 0},
				""GM_1"": {""reward"": ""GOLD:10"", ""goal"": 1, ""prog"": 1, ""leftSec"": 600}},
			""C_AchievementDatas"": {
				""A_1"": {""reward"": ""RUBY:1"", ""goal"": 2, ""prog"": 2, ""leftSec"": 600},
				""A_2"": {""reward"": ""RUBY:1"", ""goal"": 2, ""prog"": 1, ""leftSec"": 600}}}"));
		Wait(1f);

		Assert.Equal(2, MissionManager.instance.GetTotalMissionReceptibleCount());

		// A later reply marking M_1 COMPLETE removes it from the count, leaving A_1 alone.
		GameData.UpdateData(JsonReader.Deserialize<ToC_RECEIVE_MISSION_REWARD>(@"{
			""C_MissionDatas"": {""M_1"": {""reward"": ""GOLD:10;COMPLETE"", ""goal"": 1, ""prog"": 1, ""leftSec"": 600}}}"));
		Assert.Equal(1, MissionManager.instance.GetTotalMissionReceptibleCount());
	}

	[Fact]
	public void AttendanceEventIsParsedAndClaimsTheNextReward()
	{
		// DAYS and RCVD are counts kept as strings. REWARDS separates days with '&', each day as
		// "day=TYPE:count" pairs joined by ','. No Init is called first; UpdateData alone fills
		// eventDataDic with the attendance type for EVT_ATTENDANCE.
		GameData.UpdateData(JsonReader.Deserialize<ToC_EVENT>(@"{
			""C_EventDatas"": {""EVT_ATTENDANCE"": {""DAYS"": ""3"", ""RCVD"": ""1"", ""REWARDS"": ""1=GOLD:100&2=RUBY:5,GOLD:10&3=CRYSTAL:3""}}}"));

		AttendanceEventData attendance = GameData.eventDataDic[EventData.EVT_ATTENDANCE] as AttendanceEventData;
		Assert.Equal(3, attendance.dayIndex);
		Assert.Equal(1, attendance.recieveIndex);
		Assert.Equal(3, attendance.rewards.Count);
		Assert.Equal(new List<string> { "RUBY", "GOLD" }, attendance.rewards[1].rewardTypes);
		Assert.Equal(new List<int> { 5, 10 }, attendance.rewards[1].rewardCounts);
		Assert.Equal("N", attendance.tag);
		// Three days earned with one received leaves 3 - 1 = 2 to claim, and the tag "N" goes with
		// that.
		Assert.Equal(2, GameData.GetAttendanceEventReceptibleCount());
		Assert.Equal(2, GameData.GetTotalEventReceptibleCount());

		// The claim asks for the day after the last one received: RCVD 1 gives eventVal "2".
		ToS_EVENT claim = attendance.CreateSendEventPacket();
		Assert.Equal("EVT_ATTENDANCE", claim.eventId);
		Assert.Equal("2", claim.eventVal);

		// With all three days received nothing is left, and the tag becomes empty.
		GameData.UpdateData(JsonReader.Deserialize<ToC_EVENT>(@"{""C_EventDatas"": {""EVT_ATTENDANCE"": {""DAYS"": ""3"", ""RCVD"": ""3""}}}"));
		Assert.Equal(0, GameData.GetAttendanceEventReceptibleCount());
		Assert.Equal(string.Empty, GameData.eventDataDic[EventData.EVT_ATTENDANCE].tag);
	}
}
