/*
 * Shows short floating texts: relic-pickup messages, a fixed "+10" boss line, or a red "+damage"
 * number. Each StartDisplay overload places the object, sets a 0.9 second window and a rise
 * height, activates it and styles the label. Refresh is then called repeatedly: it moves the text
 * up, fades it, and deactivates it once the window ends. Init must run first, because the styles
 * read the two cached fonts.
 */
using UnityEngine;

public class UIGameEtcText : UIGameObject
{
    public UILabel lblEtcText;

    /// <summary>
    /// Outline offset shared by the boss and damage styles.
    /// </summary>
    UnityEngine.Vector2 effectDistance = new UnityEngine.Vector2(1.8f, 1.8f);
    /// <summary>
    /// Z tilt of 23 degrees, given only to damage numbers.
    /// </summary>
    UnityEngine.Vector3 damageAngle = new UnityEngine.Vector3(0f, 0f, 23f);
    UnityEngine.Font avenFont;
    UnityEngine.Font rixHeadGulimEBFont;

    public enum TextType
    {
        RELIC002,
        RELIC003,
        RELIC004,
        RELIC005,
        BOSSEDAMAGE,
    }

    /// <summary>
    /// The window runs from startDisplayTime to endDisplayTime on the GamePlay.time clock, and the
    /// text rises from startDisplayY to endDisplayY over it.
    /// </summary>
    float startDisplayTime;
    float endDisplayTime;
    float totalDisplaySec;
    float startDisplayY;   
    float endDisplayY;   

    /// <summary>
    /// Position that Refresh edits and writes back when isLocalpos is set, so x and z stay as
    /// StartDisplay gave them.
    /// </summary>
    Vector3 localposVec;
    bool isLocalpos;




    protected override void OnDestroy()
    {
        base.OnDestroy();

        lblEtcText = null;
    }

	/// <summary>
	/// Copies the fonts from UIGamePlayBase.instance only while they are still null, so repeated
	/// calls keep the first fonts.
	/// </summary>
	public void Init()
	{
        base.Init();

        if (avenFont == null)
        {
            avenFont = UIGamePlayBase.instance.avenFont;
        }

        if (rixHeadGulimEBFont == null)
        {
            rixHeadGulimEBFont = UIGamePlayBase.instance.rixHeadGulimEBFont;
        }
	}

    public void StartDisplay(TextType type_p, UnityEngine.Vector3 worldPos_p, UnityEngine.Camera sourceCamera_p, bool localPos =false)
    {
        totalDisplaySec = 0.9f;
        startDisplayTime = GamePlay.time;
        // Example: a start at time 10.0 ends at 10.9.
        endDisplayTime = startDisplayTime + totalDisplaySec;

        isLocalpos = localPos;

        startDisplayY = worldPos_p.y;
        // Text labels rise 44 units over the window.
        endDisplayY = startDisplayY + 44f;

        transform.localEulerAngles = GamePlay.vec3Zero;

        // Without localPos, the point is mapped through the camera. With it, worldPos_p is used as
        // the local position as given.
        if (!localPos)
        {
            SetPosInUIRoot(sourceCamera_p, worldPos_p);
            RenderWorldPos();
        }
        else
        {
            transform.localPosition = worldPos_p;
            localposVec = worldPos_p;
        }

        SetActive(true);

        ResetPos();


        // The relic cases set only font, text and gradient, so size and effect stay as the label
        // last had them.
        switch (type_p)
        {
            case TextType.RELIC002:
                lblEtcText.trueTypeFont = rixHeadGulimEBFont;
                lblEtcText.text = string.Format(TextDataManager.instance.GetText("TEXT_GETTING_ITEM_SKILLGAUGE"), "25");
                lblEtcText.applyGradient = false;
            break;

            case TextType.RELIC003:
                lblEtcText.trueTypeFont = rixHeadGulimEBFont;
                lblEtcText.text = string.Format(TextDataManager.instance.GetText("TEXT_GETTING_ITEM_RELIC003"), "1");
                lblEtcText.applyGradient = false;
            break;

            case TextType.RELIC004:
                lblEtcText.trueTypeFont = rixHeadGulimEBFont;
                lblEtcText.text = string.Format(TextDataManager.instance.GetText("TEXT_GETTING_ITEM_RELIC004"), "1");
                lblEtcText.applyGradient = false;
            break;

            case TextType.RELIC005:
                lblEtcText.trueTypeFont = rixHeadGulimEBFont;
                lblEtcText.text = string.Format(TextDataManager.instance.GetText("TEXT_GETTING_ITEM_RELIC005"), "1");
                lblEtcText.applyGradient = false;
            break;

            // Shows a fixed value, not a passed amount.
            case TextType.BOSSEDAMAGE:
                lblEtcText.text = "+10";
                lblEtcText.fontSize = 50;
                lblEtcText.applyGradient = true;
                lblEtcText.gradientTop = Util.HexToColor("FFFFFF");
                lblEtcText.gradientBottom = Util.HexToColor("E5E5E5");
                lblEtcText.effectStyle = UILabel.Effect.ShadowOutline;
                lblEtcText.effectDistance = effectDistance;
                lblEtcText.effectColor = Util.HexToColor("000000");
                lblEtcText.trueTypeFont = avenFont;
            break;
        }
    }

    /// <summary>
    /// Damage overload: it shows "+" and the amount in red, rises 84 units and ends tilted.
    /// </summary>
    public void StartDisplay(int damage_p, UnityEngine.Vector3 worldPos_p, UnityEngine.Camera sourceCamera_p, bool localPos = false)
    {
        transform.localEulerAngles = GamePlay.vec3Zero;
        totalDisplaySec = 0.9f;
        startDisplayTime = GamePlay.time;
        endDisplayTime = startDisplayTime + totalDisplaySec;

        isLocalpos = localPos;

        startDisplayY = worldPos_p.y;
        endDisplayY = startDisplayY + 84f;
        if (!localPos)
        {
            SetPosInUIRoot(sourceCamera_p, worldPos_p);
            RenderWorldPos();
        }
        else
        {
            transform.localPosition = worldPos_p;
            localposVec = worldPos_p;
        }

        SetActive(true);

        ResetPos();

        lblEtcText.text = string.Format("+{0}", damage_p);
        lblEtcText.fontSize = 50;
        lblEtcText.applyGradient = true;
        lblEtcText.gradientTop = Util.HexToColor("C20202");
        lblEtcText.gradientBottom = Util.HexToColor("F40000");
        lblEtcText.effectStyle = UILabel.Effect.ShadowOutline;
        lblEtcText.effectDistance = effectDistance;
        lblEtcText.effectColor = Util.HexToColor("3E0000");
        lblEtcText.trueTypeFont = avenFont;
        // Set last, replacing the zero rotation from the start of the method.
        transform.localEulerAngles = damageAngle;
    }

    /// <summary>
    /// Outside its window, the text is only deactivated.
    /// </summary>
    public void Refresh()
    {
        if (GamePlay.time < endDisplayTime)
        {
            // Runs from 0 at the start to just under 1 at the end.
            float progressRate = (GamePlay.time - startDisplayTime) / totalDisplaySec;
            if (isLocalpos)
            {
                localposVec.y = Mathf.Lerp(startDisplayY, endDisplayY, progressRate);
                transform.localPosition= localposVec;

                // Alpha stays at 1 or more until progressRate reaches 0.8, then fades in the last
                // fifth. For example, 0.9 gives 0.5.
                lblEtcText.alpha = 5f - progressRate * 5f;
            }
            else
            {
                SetY(Mathf.Lerp(startDisplayY, endDisplayY, progressRate));
                RenderPos();

                lblEtcText.alpha = 5f - progressRate * 5f;
            }
            lblEtcText.alpha = 5f - progressRate * 5f;
        }
        else
        {
            SetActive(false);
        }
    }
}
