/*
 * These tests run the title scene against an in-process server from ServerTest and check what
 * happens after login. They check that a failed login can be retried, that popups sent with auth
 * are queued, and the timing of the title animation. RunUntil pumps frames until a condition
 * holds, so a condition that never comes true stalls the test.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class TitleTests : ServerTest
{
    static void StartTitle()
    {
        // Marking the agreement as given keeps its popup from opening, so the title goes straight
        // on to login.
        PlayerPrefs.SetInt(Title.AGREEMENT_KEY, 1);
        EngineLoop.LoadScene("Title");
    }

    [Fact]
    public void AFailedLoginIsTriedAgainFromItsPopupAndGoesOnOnceTheServerIsUp()
    {
        StartTitle();
        // The server is not started yet, so the login attempt fails and opens the network popup.
        RunUntil(() => UISystemPopup.instance.gameObject.activeSelf);
        Assert.Equal("No network connection.\nPlease check your network.", UISystemPopup.instance.lblText.text);

        StartServer();
        // The server is started before OK is tapped, so the retry done from the popup can succeed
        // and reach the lobby.
        UICamera.Tap(UISystemPopup.instance.btnOk.gameObject);
        RunUntil(() => Lobby.instance != null);
    }

    [Fact]
    public void TheAuthsNoticeQueuesAndItsUpdateOpensWithNoWayOn()
    {
        JObject account = JObject.Parse(File.ReadAllText(accountFile));
        // The account file is edited before the server starts, so auth sends back both popups. The
        // second one is marked as an update.
        account["auth"]["popups"] = JArray.Parse("[{'title': 'News', 'text': 'A new stage.', 'link': ''}, {'title': 'Update', 'text': 'Get the new version.', 'link': 'market://game', 'options': {'TYPE': 'UPDATE'}}]");
        File.WriteAllText(accountFile, account.ToString());
        StartServer();
        StartTitle();
        RunUntil(() => Object.FindObjectOfType<UIPopupUpdate>() != null);

        UIPopupUpdate update = Object.FindObjectOfType<UIPopupUpdate>();
        Assert.Equal("Get the new version.", update.lblUpdateDesc.text);
        Assert.False(update.btnClose.gameObject.activeSelf);
        // The news popup stays open in the system popup while the update popup waits behind it.
        Assert.Equal("A new stage.", UISystemPopup.instance.lblText.text);
        // About 200 frames with 5 ms sleeps, roughly one second, give login time to go on. The
        // lobby is still never reached.
        for (int i = 0; i < 200; i++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(5); }
        Assert.True(Lobby.instance == null);
    }

    [Fact]
    public void TitleSceneRunsTheCharacterInAfterItsWaitThenJumpsToItsPlace()
    {
        EngineLoop.LoadScene("TitleAnimationController");
        Wait(0.1f);
        Transform character = GameObject.Find("TitleAnimationController").GetComponent<TitleAnimationController>().characterObj.transform;
        // The character waits off to the left at x = -25 and at 3.26 times its size. Positions are
        // compared to three decimal places.
        Assert.Equal(-25f, character.localPosition.x, 3);
        Assert.Equal(3.26f, character.localScale.x, 3);

        Wait(2.2f);
        Assert.Equal(-25f, character.localPosition.x, 3);

        Wait(0.3f);
        // At 2.6 s the run has begun but has not yet reached -8.46.
        Assert.InRange(character.localPosition.x, -24.9f, -8.46f);

        Wait(2f);
        // At 4.6 s it has reached its place near x = 0 at about its normal scale.
        Assert.InRange(character.localPosition.x, -0.46f, 0.46f);
        Assert.InRange(character.localScale.x, 0.93f, 1.03f);
        Assert.Empty(EngineLoop.exceptions);
    }
}
