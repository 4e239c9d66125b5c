/*
 * Shows a floating name label above a player. It converts the player's world position into UI
 * coordinates with the base class helpers SetPosInUIRoot and RenderWorldPos. Init captures the
 * main game camera and hides the label. SetPlayer then picks the target: the local player at
 * players[0] with an empty label when the name matches the logged-in user ID, or otherwise a party
 * player looked up by name, shown with its nickname. Each call to Refresh places the label again,
 * lifting it higher while the player rides.
 */
using UnityEngine;

public class UIPlayerName : UIGameObject {

    public GameObject body;
    public UILabel lblPlayerName;

    Player targetPlayer;

    GameTimeObject displayTimeObject = new GameTimeObject();

    Camera sourceCam;
    Vector3 tmpWorldPos;

    int step = -1;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        body = null;
        lblPlayerName = null;

        targetPlayer = null;

        sourceCam = null;
    }

    public void Init()
    {
        base.Init();
        step = -1;

        sourceCam = GameCameraManager.instance.GetMainGameCamera();

        SetActive(false);
    }

    public void SetPlayer(string playerName_p, string playerNickName_p)
    {
        if (playerName_p == WebServer.instance.userID)
        {
            targetPlayer = GamePlay.instance.players[0];
            lblPlayerName.text = string.Empty;
        }
        else
        {
            // If this returns null, the nickname is still set, but Show and Refresh do nothing.
            targetPlayer = GamePlay.instance.GetPartyPlayer(playerName_p);
            lblPlayerName.text = playerNickName_p;
        }

        if (targetPlayer != null)
        {
            // This first placement uses the raw position without Refresh's height offset.
            tmpWorldPos = targetPlayer.gameObject.transform.position;
            SetPosInUIRoot(sourceCam, tmpWorldPos);
            RenderWorldPos();

            ResetPos();
        }
    }

    public void Show()
    {
        if (targetPlayer != null && targetPlayer.gameObject.activeSelf)
        {
            SetActive(true);
        }
    }

    public void Hide()
    {
        SetActive(false);
    }

    public void Refresh()
    {
        if(targetPlayer != null)
        {
            tmpWorldPos = targetPlayer.gameObject.transform.position;
            if (targetPlayer.IsRide())
            {
                // Example: a player at y 2 is anchored at 12 while riding and at 10 on foot.
                tmpWorldPos.y += 10;
            }
            else
            {
                tmpWorldPos.y += 8;
            }
            SetPosInUIRoot(sourceCam, tmpWorldPos);
            RenderWorldPos();
        }
    }

    public void SetLabelAlphaColor(float alphaValue_p)
    {
        if (alphaValue_p != lblPlayerName.color.a)
        {
            // Multiplying white by alpha scales all four channels, so a lower alpha also darkens
            // the text. For example, 0.5 gives (0.5, 0.5, 0.5, 0.5).
            lblPlayerName.color = Color.white * alphaValue_p;
        }
    }
}
