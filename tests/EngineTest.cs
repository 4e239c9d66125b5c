using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test with an empty scene, time at zero, saved data in a fresh folder and no sound
/// just played (the sound kept from an earlier test would be taken for a repeat).</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
        GamePlay.time = 0f;
        typeof(AudioManager).GetField("lastPlayedSound", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        GameData.instance.SetTestPlay(false);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
    }

    protected static void Wait(float seconds) { EngineLoop.Run(seconds); }
}

/// <summary>An engine test against the server stand-in, started in-process on a copy of its account
/// file (StartServer), with the game pointed at it.</summary>
public abstract class ServerTest : EngineTest
{
    protected GameServer.Server server = new GameServer.Server();
    protected readonly string accountFile = Path.GetTempFileName();

    /// <summary>The account file's last league result, told at the login with its reward and popup.</summary>
    protected const string TIER_RESULT = "\"tierResult\": \"PROMOTION\"";

    /// <summary>The copy has no last league result waiting, unless a test puts it back (RestartServerWith).</summary>
    protected ServerTest()
    {
        File.WriteAllText(accountFile, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "account.json")).Replace(TIER_RESULT, "\"tierResult\": \"\""));
    }

    protected void StartServer()
    {
        server.Start(new GameServer.ServerOptions { FreePorts = true, AccountFile = accountFile });
        Environment.SetEnvironmentVariable("GAME_SERVER", server.web.Address);
    }

    /// <summary>The server again, on its account file with from_p changed to to_p.</summary>
    protected void RestartServerWith(string from_p, string to_p)
    {
        server.Stop();
        File.WriteAllText(accountFile, File.ReadAllText(accountFile).Replace(from_p, to_p));
        server = new GameServer.Server();
        StartServer();
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        server.Stop();
        File.Delete(accountFile);
        base.Dispose();
    }

    /// <summary>The guest sign-in, the auth and the player's data (INIT), as the title runs them.</summary>
    protected static void SignInAsGuest()
    {
        KakaoManager.instance.Login((result, msg, desc) => { });
        ResourceManager.instance.LoadAssetVersion();
        bool done = false;
        WebServer.instance.SendAuth(KakaoManager.instance.player.PlayerId, new DeviceInfo { Model = "test" }, () => WebServer.instance.SendInit(() => done = true));
        RunUntil(() => done);
    }

    /// <summary>Opens the lobby scene and waits for the term record that it asks for at its start, with
    /// which the last league's reward comes.</summary>
    protected static void OpenLobby()
    {
        EngineLoop.LoadScene("Lobby");
        RunUntil(() => Lobby.instance != null && Lobby.instance.uiLobby.uiChampionshipButton.lblLeague.text != "");
    }

    /// <summary>Runs frames, giving the web and socket replies time to come, until done_p.</summary>
    protected static void RunUntil(Func<bool> done_p)
    {
        for (int i = 0; i < 1000 && !done_p(); i++)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(done_p(), string.Join("\n", EngineLoop.exceptions));
    }
}
