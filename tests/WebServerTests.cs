using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class WebServerTests : EngineTest
{
	/// <summary>Answers each POST with reply(path, body) and keeps what was asked.</summary>
	sealed class LoopbackServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string url;
		public readonly List<string> paths = new List<string>();
		public readonly List<JObject> bodies = new List<JObject>();

		public LoopbackServer(Func<string, JObject, string> reply)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); } catch (Exception) { return; }
					JObject body = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
					lock (bodies) { paths.Add(context.Request.Url.AbsolutePath); bodies.Add(body); }
					byte[] bytes = Encoding.UTF8.GetBytes(reply(context.Request.Url.AbsolutePath, body));
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { listener.Close(); }
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			EngineLoop.Frame();
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		base.Dispose();
	}

	[Fact]
	public void SignInThenAuthAndInitGoOverHttpAndFillGameData()
	{
		string gameUrl = null;
		using (LoopbackServer server = new LoopbackServer((path, body) => path == "/auth"
			? "{\"gameUrl\": \"" + gameUrl + "\", \"accessToken\": \"tok-1\", \"supportUrl\": \"http://qna\"}"
			: "{\"C_PlayerDatas\": {\"GOLD\": \"777\", \"LEVEL\": \"3\"}, \"playSetting\": [{\"character\": \"C001_C1\"}], \"selectPlaySetting\": 0}"))
		{
			gameUrl = server.url + "/game";
			Environment.SetEnvironmentVariable("GAME_SERVER", server.url);
			KakaoResult signIn = KakaoResult.NotAuthorized;
			KakaoManager.instance.Login((result, msg, desc) => signIn = result);
			Assert.Equal(KakaoResult.Success, signIn);
			Assert.True(KakaoManager.instance.IsGuest());
			string playerId = KakaoManager.instance.player.PlayerId;

			bool done = false;
			WebServer.instance.SendAuth(playerId, new DeviceInfo { Model = "test" }, () => WebServer.instance.SendInit(() => done = true));
			RunUntil(() => done);

			Assert.Equal(new[] { "/auth", "/game" }, server.paths);
			Assert.Equal("AUTH", (string)server.bodies[0]["cmd"]);
			Assert.Equal(playerId, (string)server.bodies[0]["userId"]);
			Assert.Equal("test", (string)server.bodies[0]["deviceInfo"]["Model"]);
			Assert.Equal("INIT", (string)server.bodies[1]["cmd"]);
			Assert.Equal("tok-1", (string)server.bodies[1]["accessToken"]);
			Assert.Equal("http://qna", WebServer.instance.GetQnA_URL());
			Assert.Equal(777, GameData.gold);
			Assert.Equal(3, GameData.level);
			Assert.Equal("C001_C1", GameData.curPlaySetting.character);
		}
	}

	[Fact]
	public void RequestsGoOneAtATimeAndARefusalReachesTheErrorCallback()
	{
		using (LoopbackServer server = new LoopbackServer((path, body) => (string)body["cmd"] == "PLAY_STORY"
			? "{\"errorPopup\": {\"title\": \"\", \"text\": \"NOT ENOUGH SHOE\"}}"
			: "{\"C_PlayerDatas\": {\"SHOE\": \"4\"}, \"completedTutorials\": [\"TUTO_CAMP\"]}"))
		{
			WebServer.instance.authData = new ToC_AUTH { gameUrl = server.url + "/game" };
			List<string> calls = new List<string>();
			WebServer.instance.SendPlayStory("A01", new P_PlaySetting(), 5, () => calls.Add("played"), popup => calls.Add(popup.text));
			WebServer.instance.SendTutorialClear("TUTO_CAMP", () => calls.Add("tutorial"));
			RunUntil(() => calls.Count == 2);

			Assert.Equal(new[] { "NOT ENOUGH SHOE", "tutorial" }, calls);
			Assert.Equal(5, (int)server.bodies[0]["useShoe"]);
			Assert.Equal("TUTO_CAMP", (string)server.bodies[1]["tutorialStep"]);
			Assert.True(GameData.IsCompletedTutorial("TUTO_CAMP"));
			Assert.Equal(4, GameData.shoe);
		}
	}
}
