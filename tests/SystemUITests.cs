/*
 * These tests start the program from the title scene and check its system features: texts looked
 * up from the tables, the user agreement popup, the system popup, the maintenance countdown and
 * sound. Each test pumps the engine with Wait and taps widgets through UICamera. Restart resets
 * the engine but keeps the saved data, so a test can check that a choice survives a new run.
 * EngineLoop.exceptions is checked last, so an error raised during frames fails the test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Runs from the title scene, as the program starts, with the managers it boots.</summary>
public class SystemUITests : EngineTest
{
    static Title StartTitle()
    {
        // Wait lets the scene run its start-up frames before the Title component is looked up.
        EngineLoop.LoadScene("Title");
        Wait(0.1f);
        return GameObject.Find("Title").GetComponent<Title>();
    }

    /// <summary>Quits and starts again on the same saved data: PlayerPrefs are read back from their file.</summary>
    static void Restart()
    {
        // The data path is saved first because it is changed for one PlayerPrefs access and then
        // set back, so the next run reads its preferences from the original directory.
        string dir = Application.persistentDataPath;
        EngineLoop.Reset();
        Application.persistentDataPath = dir + "-elsewhere";
        PlayerPrefs.HasKey("");
        Application.persistentDataPath = dir;
    }

    [Fact]
    public void TextsComeFromTheTablesWithLineBreaksAndArgumentsAndAMarkForAMissingId()
    {
        StartTitle();
        Assert.Equal("By playing you accept the terms of service.\nPlease read them before you go on.",
            TextDataManager.instance.GetSystemText("POPUP_USERAGREEMENT_DESC_1"));
        Assert.Equal("Notifications on (2024.05.01)", TextDataManager.instance.GetText("SYSTEM_NOTICE_PUSH_ALLOW_ON", "2024.05.01"));
        // A missing id does not throw; it comes back as the id after a fixed prefix.
        Assert.Equal("TEXT ID : NO_SUCH_TEXT", TextDataManager.instance.GetText("NO_SUCH_TEXT"));
    }

    [Fact]
    public void AgreeingOnTheFirstRunClosesThePopupAndIsNotAskedAgainAfterARestart()
    {
        UIPopupUserAgreement popup = StartTitle().uiPopupUserAgreement;
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("Agree to all", popup.lblAgreementText.text);

        // Tap returns whether the tap reached a handler, so a hidden or blocked button fails here
        // rather than at the next assert.
        Assert.True(UICamera.Tap(popup.btnAgreement.gameObject));
        Assert.False(popup.gameObject.activeSelf);

        Restart();
        Assert.False(StartTitle().uiPopupUserAgreement.gameObject.activeSelf);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void TheSystemPopupsOkButtonRunsItsCallbackAfterClosing()
    {
        StartTitle();
        // The reachability is set back in finally, so a failing Open cannot leave later tests
        // offline.
        Application.internetReachability = NetworkReachability.NotReachable;
        bool closed = false;
        try { UIGlobalWebView.instance.Open("https://m.publisher.example/policy/", () => closed = true); }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }

        UISystemPopup popup = UISystemPopup.instance;
        Assert.Equal("No network connection.\nPlease check your network.", popup.lblText.text);
        Assert.False(popup.btnCancel.gameObject.activeSelf);

        // The OK tap closes both the system popup and the web view, and only then runs the
        // callback passed to Open.
        UICamera.Tap(popup.btnOk.gameObject);
        Assert.True(closed);
        Assert.False(popup.gameObject.activeSelf);
        Assert.False(UIGlobalWebView.instance.gameObject.activeSelf);
    }

    [Fact]
    public void TheMaintenanceCountdownGoesBackToTheTitle()
    {
        Title title = StartTitle();
        // LEFTSEC is the countdown in seconds, given as a string.
        SystemPopupManager.instance.OpenMaintenance(new P_Popup
        {
            title = "Maintenance", text = "Back soon.", link = "https://community.example/",
            options = new Dictionary<string, string> { { "LEFTSEC", "3" } }
        });
        UIPopupMaintenance popup = Object.FindObjectOfType<UIPopupMaintenance>();
        Wait(1f);
        // After 1 of the 3 seconds, 3 - 1 = 2 remains, shown with two digits.
        Assert.Equal("02", popup.timerMaintenance.lblSecond.text);
        // Assert.True with != is used because Unity's == treats a destroyed object as null, which
        // Assert.NotNull would not see.
        Assert.True(title != null);

        Wait(2.5f);
        // At 3.5 s the countdown has ended: the old Title and the popup are destroyed and a fresh
        // Title scene is loaded.
        Assert.True(title == null);
        Assert.True(popup == null);
        Assert.NotNull(GameObject.Find("Title"));
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void MutedSoundStaysMutedAfterARestart()
    {
        StartTitle();
        AudioManager.SetMuteSound(true);

        Restart();
        UIPopupUserAgreement popup = StartTitle().uiPopupUserAgreement;
        Assert.True(AudioManager.GetMuteSound());
        UICamera.Tap(popup.btnShowMore1.gameObject);
        // While sound is muted, tapping a button starts no source.
        Assert.DoesNotContain(SystemPopupManager.instance.audioManager.soundSource, s => s.isPlaying);

        // A second sound of the same name within 0.05 s is dropped, and the last one is static
        // (an earlier test's tap may be later in its own run): another sound goes first.
        AudioManager.SetMuteSound(false);
        SystemPopupManager.instance.audioManager.PlaySound("SFX_COMMON_POSITIVE");
        UICamera.Tap(popup.btnAgreement.gameObject);
        Assert.Contains(SystemPopupManager.instance.audioManager.soundSource, s => s.isPlaying && s.clip.name == "SFX_COMMON_BUTTON");
    }

    [Fact]
    public void MusicPlayedSoonAfterStoppingIsNotFadedOutByTheEarlierStop()
    {
        AudioManager audio = StartTitle().audioManager;
        Assert.True(audio.bgmSource.isPlaying);

        audio.StopBgm();
        Wait(0.2f);
        audio.PlayBgm("BGM_TITLE");
        Wait(1.5f);
        Assert.True(audio.bgmSource.isPlaying);
        // Reaching the full base volume after 1.5 s shows that the earlier stop's fade did not
        // carry over to the new track.
        Assert.Equal(AudioManager.BASE_VOLUME_BGM, audio.bgmSource.volume);
    }
}
