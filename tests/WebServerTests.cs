/*
 * These tests drive the web client against an in-process server started from a copy of the account
 * file. The expected values are read from that same file. SignIn chains login, auth and init,
 * which fills GameData. The tests then send purchases, play requests, events and tutorial clears,
 * and compare GameData with the account file. They also check which callbacks run, and in what
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The web client against the server stand-in, started in-process on free ports with a copy of the account file.</summary>
public class WebServerTests : ServerTest
{
	readonly JObject account;

	public WebServerTests()
	{
		// The account is read before StartServer, so the tests compare against the same data the
		// server serves.
		account = JObject.Parse(File.ReadAllText(accountFile));
		StartServer();
	}

	void SignIn()
	{
		KakaoResult signIn = KakaoResult.NotAuthorized;
		KakaoManager.instance.Login((result, msg, desc) => signIn = result);
		// The result is asserted right after Login, which works only because the login callback
		// runs before Login returns.
		Assert.Equal(KakaoResult.Success, signIn);
		bool done = false;
		// Init is sent from the auth callback, because it needs the auth data first. RunUntil then
		// pumps frames until init reports back.
		WebServer.instance.SendAuth(KakaoManager.instance.player.PlayerId, new DeviceInfo { Model = "test" }, () => WebServer.instance.SendInit(() => done = true));
		RunUntil(() => done);
	}

	/// <summary>
	/// This reads an integer field of the account's player object, the source for the expected
	/// GameData values.
	/// </summary>
	int Player(string key) { return (int)account["player"][key]; }

	[Fact]
	public void SignInThenAuthAndInitFillGameDataFromTheAccount()
	{
		SignIn();

		Assert.Equal(server.CommAddress, WebServer.instance.authData.commSvrAddr);
		Assert.Equal((string)account["auth"]["supportUrl"], WebServer.instance.GetQnA_URL());
		Assert.Equal((string)account["player"]["NICKNAME"], GameData.nickname);
		Assert.Equal(new[] { Player("LEVEL"), Player("GOLD"), Player("RUBY"), Player("CRYSTAL"), Player("SHOE") },
			new[] { GameData.level, GameData.gold, GameData.ruby, GameData.crystal, GameData.shoe });
		Assert.Equal((string)account["playSetting"][0]["character"], GameData.curPlaySetting.character);
		Assert.NotNull(GameData.guildData.GetGuildMemberData(WebServer.instance.userID));

		// A SocketManager must exist before the lobby lookup, because the reply's address and key
		// are stored on it.
		SocketManager sockets = new GameObject("SocketManager").AddComponent<SocketManager>();
		bool found = false;
		WebServer.instance.SendFindLobbyServer("COOP", "-1", () => found = true);
		RunUntil(() => found);
		Assert.Equal(server.LobbyAddress, sockets.lobbySvrAddr);
		Assert.Equal(server.LobbyKey, sockets.lobbySvrKey);
	}

	[Fact]
	public void AGameCurrencyPurchaseSpendsThePriceAndAShortOneIsRefused()
	{
		SignIn();
		PriceData box = GameData.GetPriceData(GameData.PRICE_SHOP_PRODUCT, "GOLDBOX");
		int gold = GameData.gold;
		bool bought = false;
		WebServer.instance.SendPurchaseProduct(GameData.PRICE_SHOP_PRODUCT, box.id, box.priceData, () => bought = true);
		RunUntil(() => bought);
		Assert.Equal(gold - box.priceValue, GameData.gold);
		Assert.Single(GameData.openBoxResultDatas);

		string refusal = null;
		// The play cost is one more than the SHOE held, so the server refuses it. The refusal goes
		// to the popup callback, not the success one.
		WebServer.instance.SendPlayStory("A03", GameData.curPlaySetting.GetPlaySetting(), GameData.shoe + 1, () => refusal = "played", popup => refusal = popup.text);
		RunUntil(() => refusal != null);
		Assert.StartsWith("Not enough SHOE", refusal);
		// The refused play leaves SHOE at its account value, and the gold purchase did not touch
		// it either.
		Assert.Equal(Player("SHOE"), GameData.shoe);
	}

	[Fact]
	public void ARewardIsGrantedOnceThenRefused()
	{
		SignIn();
		AttendanceEventData attendance = (AttendanceEventData)GameData.eventDataDic[EventData.EVT_ATTENDANCE];
		ToS_EVENT claim = attendance.CreateSendEventPacket();
		AttendanceReward reward = attendance.rewards[attendance.recieveIndex];
		int before = GameData.GetCurrency(reward.rewardTypes[0]);
		List<string> calls = new List<string>();
		// The same claim is sent twice. The server grants it only once.
		WebServer.instance.SendEvent(claim, () => calls.Add("first"), true);
		WebServer.instance.SendEvent(claim, () => calls.Add("second"), true);
		WebServer.instance.SendTutorialClear("TUTO_SHOP", () => calls.Add("tutorial"));
		RunUntil(() => calls.Contains("tutorial"));

		// The second claim's callback never runs, but the tutorial request queued after it still
		// completes, so the refusal does not block later sends.
		Assert.Equal(new[] { "first", "tutorial" }, calls);
		Assert.Equal(before + reward.rewardCounts[0], GameData.GetCurrency(reward.rewardTypes[0]));
		// After the one claim, no attendance reward is left to receive.
		Assert.Equal(0, GameData.GetAttendanceEventReceptibleCount());
		Assert.True(GameData.IsCompletedTutorial("TUTO_SHOP"));
	}
}
