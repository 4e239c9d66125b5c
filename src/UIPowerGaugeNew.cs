/*
 * Shows a simpler power gauge for the first player. Refresh eases a shown power toward the
 * player's power with the same easing and clamping as the older gauge. It then switches between a
 * normal gauge at 0 and a shield gauge above 0, filling the bar against 150 with a multiplier
 * label. SetShiledUIEffect recolors the gauge particles based on the player's life count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPowerGaugeNew : MonoBehaviour
{
	public UILabel lblLife;
	public GameObject frame_normal;
	public GameObject frame_shield;
	public UIProgressBar powerBar;
	public UISprite charFace;
	public GameObject shiledGauge;
	public GameObject normalGauge;
	public ParticleSystem[] powerGaugeParticles;
	public GameObject powerGaugeEffect;
	public GameObject powerGaugeActiveEffect;

    float targetPower;
	float power;
	float lastPower;
	float powerValue;
	float lastProgressBarValue;

    Color tmpShieldColor;

	int lastLife = 0;


	public void Init()
	{
		charFace.spriteName = string.Empty;
    }

	public void Refresh()
	{
        lastPower = power;
        lastProgressBarValue = powerBar.value;

        targetPower = GamePlay.instance.players[0].GetPower();
        power += (targetPower - power) * GamePlay.deltaTime * 5f;

        if (power < 1f && targetPower < 1f)
            power = 0f;

        if (lastPower < targetPower)
        {
            if (targetPower < power)
                power = targetPower;
        }
        else if (lastPower > targetPower)
        {
            if (targetPower > power)
                power = targetPower;
        }

        // At 0 only the normal gauge is visible, so the bar value and label keep their last
        // values.
        if (power == 0f)
        {
            shiledGauge.SetActive(false);
            normalGauge.SetActive(true);
            powerGaugeEffect.SetActive(false);
        }
        else
        {
            shiledGauge.SetActive(true);
            normalGauge.SetActive(false);
            powerGaugeEffect.SetActive(true);

            // Fills against 150 and labels with the rounded power divided by 50 as an integer; for
            // example, 124.6 rounds to 125 and shows x2.
            powerBar.value = (power / 150f);
            lblLife.text = string.Format("x{0}", Mathf.RoundToInt(power) / 50);
        }
  
	}

    /// <summary>
    /// Life 1, 2 and 3 each pick a color, and any other life count uses the same color as 3. The
    /// active effect is off while the color is set on every particle system and is turned back on
    /// before that loop.
    /// </summary>
    public void SetShiledUIEffect()
    {
        powerGaugeActiveEffect.SetActive(false);
        switch (GamePlay.instance.players[0].GetLife())
        {
            case 1:
                tmpShieldColor = Util.HexToColor("FF7BD5FF");
                break;
            case 2:
                tmpShieldColor = Util.HexToColor("56BFFFFF");
                break;
            case 3:
                tmpShieldColor = Util.HexToColor("FFE649FF");
                break;
           
            default:
                tmpShieldColor = Util.HexToColor("FFE649FF");
                break;
        }
        powerGaugeActiveEffect.SetActive(true);
        foreach (var item in powerGaugeParticles)
        {
            var tempMainModule = item.main;
            tempMainModule.startColor = tmpShieldColor;
        }
  
    }
	
}
