/*
 * Drives an in-game power gauge from the first player's power value. Init sets the sprites and
 * icons for the starting power and creates the particle effect and the shield effect if they don't
 * exist yet. Refresh, called repeatedly, eases a displayed power toward the player's power, swaps
 * bar sprites and icons at the 0, 100 and 200 thresholds, fills the progress bar, and positions
 * and tints the particle effect along the bar. StartPowerEffect shows the shield for two seconds
 * and Refresh hides it afterward. Init must run before Refresh or StartPowerEffect, because both
 * use the effect objects it creates.
 */
using UnityEngine;
using System.Text;

public class UIPowerGauge : MonoBehaviour
{
	public UIProgressBar pgbPower;

	public UILabel lblLife;
	public UISprite sprBar;
	public UISprite sprBar_Under;
	public UISprite sprPowerIcon;
	public UISprite sprLifeIcon;
	public UISprite sprSkullIcon;
	public GameObject effShieldSrc;
	public GameObject effShieldRoot;
	public GameObject effShield;
	public GameObject effectPowerCenterObj;
	public GameObject effectPowerRoot;
	public GameObject effectPowerSrc;
	public GameObject effectPowerObj;
	/// <summary>
	/// Particle systems found under the instantiated effect; Refresh sets each one's start color
	/// whenever the effect is shown.
	/// </summary>
	ParticleSystem[] effectPowerParticles;
	Color effectPowerParticleGradientColor = new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// targetPower is the player's actual power, power is the eased value the gauge shows, and
	/// lastPower is the shown value from the previous Refresh.
	/// </summary>
	float targetPower;
	float power;
	float lastPower;
	float powerValue;
	float lastProgressBarValue;
	StringBuilder strBld = new StringBuilder();
	/// <summary>
	/// GamePlay.time after which Refresh hides the shield effect; set by StartPowerEffect.
	/// </summary>
	float endPowerEffectTime;

	/// <summary>
	/// Timing and start and end values for a delayed sub-bar animation, set together by
	/// StartSubBar.
	/// </summary>
	float delaySubBarTime;
	float startSubBarTime;
	float endSubBarTime;
	float totalSubBarSec;
	float startSubBarValue;
	float endSubBarValue;

	Vector3 effectPowerAngle = new Vector3(0f, 0f, 0f);
	Vector3 effectPowerPos = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Tint range for the particle effect, interpolated by bar fill; Refresh rewrites both colors
	/// depending on whether power is below 100.
	/// </summary>
	Color effectPowerStartColor = new Color(0.929f, 0.239f, 1f, 1f);
	Color effectPowerEndColor = new Color(0.349f, 0.549f, 1f, 1f);

	void OnDestroy()
	{
		pgbPower = null;
		lblLife = null;
		sprBar = null;
		sprBar_Under = null;
		sprPowerIcon = null;
		sprLifeIcon = null;
		sprSkullIcon = null;
		effShieldSrc = null;
		effShieldRoot = null;
		effShield = null;
		effectPowerCenterObj = null;
		effectPowerRoot = null;
		effectPowerSrc = null;
		effectPowerObj = null;
		
		if (effectPowerParticles != null)
		{
			for (int i = 0; i < effectPowerParticles.Length; ++i)
				effectPowerParticles[i] = null;
		}
	}

	/// <summary>
	/// Applies the current power directly with no easing, then creates each effect object only if
	/// it is still null, so a repeated Init reuses the existing ones.
	/// </summary>
	public void Init()
	{
		targetPower = GamePlay.instance.players[0].GetPower();
		power = targetPower;

		// At 100 or more the bar uses the x2 sprite and the life icon replaces the power icon;
		// below 100 it uses x1 and the power icon.
		if (power >= 100f)
		{
			sprBar.spriteName = "Ingame_Gauge_x2";
			sprBar_Under.gameObject.SetActive(true);

			if (power >= 200f)
			{
				sprBar_Under.spriteName = "Ingame_Gauge_x2";
			}
			else
			{
				sprBar_Under.spriteName = "Ingame_Gauge_x1";
			}
			
			sprBar_Under.gameObject.SetActive(false);

			sprPowerIcon.gameObject.SetActive(false);
			sprLifeIcon.gameObject.SetActive(true);
			sprSkullIcon.gameObject.SetActive(false);
		}
		else
		if (power < 100f)
		{
			sprBar.spriteName = "Ingame_Gauge_x1";
			sprBar_Under.gameObject.SetActive(false);

			sprPowerIcon.gameObject.SetActive(true);
			sprLifeIcon.gameObject.SetActive(false);
			sprSkullIcon.gameObject.SetActive(false);
		}

		if (effectPowerObj == null)
		{
			// Parented under effectPowerRoot with a zeroed local transform, so the positions
			// Refresh sets later are in that root's space.
			effectPowerObj = (GameObject)Instantiate(effectPowerSrc);
			effectPowerObj.transform.parent = effectPowerRoot.transform;
			effectPowerObj.transform.localPosition = GamePlay.vec3Zero;
			effectPowerObj.transform.localScale = GamePlay.vec3One;
			effectPowerObj.transform.localEulerAngles = GamePlay.vec3Zero;

			effectPowerParticles = effectPowerObj.GetComponentsInChildren<ParticleSystem>();
		}

		if (effShield == null)
		{
			effShield = (GameObject)Instantiate(effShieldSrc);
			effShield.transform.parent = effShieldRoot.transform;
			effShield.transform.localPosition = GamePlay.vec3Zero;
			effShield.transform.localScale = GamePlay.vec3One;
			effShield.transform.localEulerAngles = GamePlay.vec3Zero;
		}

		// The shield always starts hidden and only appears through StartPowerEffect.
		effShield.SetActive(false);
	}

	/// <summary>
	/// Meant to run every frame. It updates, in order, the eased power, the icons and sprites, the
	/// bar value and label, the face mode, the shield timeout and the particle effect.
	/// </summary>
	public void Refresh()
	{
		lastPower = power;
		lastProgressBarValue = pgbPower.value;

		targetPower = GamePlay.instance.players[0].GetPower();
		// Closes a deltaTime*5 fraction of the remaining gap each call; power 50, target 150 and
		// deltaTime 0.02 give 50 + 100*0.1 = 60.
		power += (targetPower - power) * GamePlay.deltaTime * 5f;

		// Values under 1 snap to 0 while the target is also under 1, so the skull state and face
		// mode can be reached instead of approaching 0 forever.
		if (power < 1f && targetPower < 1f)
			power = 0f;

		// Clamps overshoot when deltaTime*5 exceeds 1. If the target is above the previous shown
		// value, power may not pass above it; if the target is below, power may not drop under it.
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

		// Exactly 0 shows only the skull icon and leaves the bar sprites as they were.
		if (power == 0f)
		{
			sprPowerIcon.gameObject.SetActive(false);
			sprLifeIcon.gameObject.SetActive(false);
			sprSkullIcon.gameObject.SetActive(true);
		}
		else if (power >= 100f)
		{
			// Every sprite or active-state change is guarded, so it is only applied when the
			// current value differs.
			if (sprBar.spriteName != "Ingame_Gauge_x2")
			{
				sprBar.spriteName = "Ingame_Gauge_x2";
			}

			if (sprBar_Under.gameObject.activeSelf == false)
			{
				sprBar_Under.gameObject.SetActive(true);
			}

			// From 100 to 200 an x1 under-layer sits behind the x2 bar; from 200 on both layers
			// use x2.
			if (power >= 200f)
			{
				if (sprBar_Under.spriteName != "Ingame_Gauge_x2")
				{
					sprBar_Under.spriteName = "Ingame_Gauge_x2";
				}
			}
			else
			{
				if (sprBar_Under.spriteName != "Ingame_Gauge_x1")
				{
					sprBar_Under.spriteName = "Ingame_Gauge_x1";
				}
			}

			if (sprPowerIcon.gameObject.activeSelf == true)
			{
				sprPowerIcon.gameObject.SetActive(false);
			}

			if (sprLifeIcon.gameObject.activeSelf == false)
			{
				sprLifeIcon.gameObject.SetActive(true);
			}

			if (sprSkullIcon.gameObject.activeSelf == true)
			{
				sprSkullIcon.gameObject.SetActive(false);
			}

			// At or above 100 the particle tint uses a different start and end color pair than
			// below 100.
			effectPowerStartColor.r = 1f;
			effectPowerStartColor.g = 0.956f;
			effectPowerStartColor.b = 0.317f;

			effectPowerEndColor.r = 0.996f;
			effectPowerEndColor.g = 0.313f;
			effectPowerEndColor.b = 0.396f;
		}
		else if (power < 100f)
		{
			if (sprBar.spriteName != "Ingame_Gauge_x1")
			{
				sprBar.spriteName = "Ingame_Gauge_x1";
			}

			if (sprBar_Under.gameObject.activeSelf == true)
			{
				sprBar_Under.gameObject.SetActive(false);
			}

			if (sprPowerIcon.gameObject.activeSelf == false)
			{
				sprPowerIcon.gameObject.SetActive(true);
			}

			if (sprLifeIcon.gameObject.activeSelf == true)
			{
				sprLifeIcon.gameObject.SetActive(false);
			}

			if (sprSkullIcon.gameObject.activeSelf == true)
			{
				sprSkullIcon.gameObject.SetActive(false);
			}

			effectPowerStartColor.r = 0.929f;
			effectPowerStartColor.g = 0.239f;
			effectPowerStartColor.b = 1f;

			effectPowerEndColor.r = 0.349f;
			effectPowerEndColor.g = 0.549f;
			effectPowerEndColor.b = 1f;
		}

		// Maps power into the 0.05 to 0.95 range of the bar. Below 100, power 50 gives 0.5*0.9 +
		// 0.05 = 0.5. At or above 100 only the remainder within the current hundred counts, so 150
		// also gives 0.5 and 200 gives 0.05, while the label shows the resurrection count.
		if (power < 100f)
		{
			powerValue = ((power / 100f) * 0.9f) + 0.05f;
			lblLife.text = string.Empty;
		}
		else
		{
			powerValue = ((power % 100f) / 100f) * 0.9f + 0.05f;
			lblLife.text = GamePlay.instance.players[0].GetResurrectionNum().ToString();
		}

		pgbPower.value = powerValue;

		// Face base mode is switched on when shown power reaches 0 and off once it is above 0; the
		// current mode is checked first to avoid repeated calls.
		if (UIGamePlayBase.instance.uiCommon.charInfo != null)
		{
			if (power == 0f && UIGamePlayBase.instance.uiCommon.charInfo.IsCharFaceBaseMode() == false)
			{
				UIGamePlayBase.instance.uiCommon.charInfo.SetCharFaceBaseMode(true);
			}
			else if (power > 0f && UIGamePlayBase.instance.uiCommon.charInfo.IsCharFaceBaseMode() == true)
			{
				UIGamePlayBase.instance.uiCommon.charInfo.SetCharFaceBaseMode(false);
			}
		}

		if (effShield.activeSelf == true)
		{
			if (endPowerEffectTime < GamePlay.time)
			{
				effShield.SetActive(false);
			}
		}

		// The shield starts only while shown power rises, either leaving 0 or entering another
		// hundred. Going from 95 to 101 triggers it, since (int)95/100 = 0 and (int)101/100 = 1,
		// but going from 101 to 150 does not.
		if (lastPower < power)
		{
			if ((lastPower == 0f && 0f < power) ||
				(((int)lastPower / 100) != ((int)power / 100)))
			{
				StartPowerEffect();
			}
		}

		// The particle effect only shows for bar values 0.075 to 0.925, about 2.8 to 97.2 power
		// within a hundred.
		if (0.075f <= powerValue && powerValue <= 0.925f)
		{
			effectPowerObj.SetActive(true);

			// Treats powerValue as a fraction of a full turn and scales its tangent by 1.064
			// before taking the arctangent. Atan returns only -90 to 90 degrees, so each quarter
			// adds or subtracts 90. The x position is piecewise linear: 0 at 0, -4.355 at 0.25,
			// -8.71 at 0.5, -6.32 at 0.75, then from -6.3 back toward 0.
			float tan = Mathf.Tan(Mathf.Deg2Rad * (powerValue * 360f));
			float angle = 0f;
			if (powerValue < 0.25f)
			{
				angle = 360f - (Mathf.Atan(tan * 1.064f) * Mathf.Rad2Deg) - 90f;
				effectPowerPos.x = -8.71f * (powerValue / 0.5f);
			}
			else if(powerValue < 0.5f)
			{
				angle = 360f - (Mathf.Atan(tan * 1.064f) * Mathf.Rad2Deg) + 90f;
				effectPowerPos.x = -8.71f * (powerValue / 0.5f);
			}
			else if(powerValue < 0.75)
			{
				angle = 360f - (Mathf.Atan(tan * 1.064f) * Mathf.Rad2Deg) + 90f;
				effectPowerPos.x = -8.71f + (2.39f * (powerValue - 0.5f) / 0.25f);
			}
			else
			{
				angle = 360f - (Mathf.Atan(tan * 1.064f) * Mathf.Rad2Deg) - 90f;
				effectPowerPos.x = -6.3f + (6.3f * (powerValue - 0.75f) / 0.25f);
			}
		
			effectPowerAngle.z = angle;
			effectPowerCenterObj.transform.localEulerAngles = effectPowerAngle;
			effectPowerObj.transform.localPosition = effectPowerPos;

			// Linear by powerValue, so the tint sits near the start color at low fill and near the
			// end color at high fill.
			effectPowerParticleGradientColor.r = Mathf.Lerp(effectPowerStartColor.r, effectPowerEndColor.r, powerValue);
			effectPowerParticleGradientColor.g = Mathf.Lerp(effectPowerStartColor.g, effectPowerEndColor.g, powerValue);
			effectPowerParticleGradientColor.b = Mathf.Lerp(effectPowerStartColor.b, effectPowerEndColor.b, powerValue);

			for (int i = 0; i < effectPowerParticles.Length; ++i)
			{
				// main is a struct handle in Unity's particle API; setting startColor on this copy
				// still applies to the particle system.
				var tempMainModule = effectPowerParticles[i].main;
				tempMainModule.startColor = effectPowerParticleGradientColor;
			}
		}
		else
		{
			effectPowerObj.SetActive(false);
		}
    }

	/// <summary>
	/// Calling again while the shield is shown restarts the two-second window from now.
	/// </summary>
	public void StartPowerEffect()
	{
		// The shield stays on for 2 seconds; Refresh hides it once GamePlay.time passes this point.
		endPowerEffectTime = GamePlay.time + 2f;
		effShield.SetActive(true);
	}


	/// <summary>
	/// Schedules a sub-bar animation that starts 0.5 seconds from now and lasts 0.45 seconds. When
	/// the end value is greater than the given start, the start is replaced with 1.
	/// </summary>
	public void StartSubBar(float startValue_p, float endValue_p)
    {
        delaySubBarTime = 0.5f;
        totalSubBarSec = 0.45f;
        startSubBarTime = GamePlay.time + delaySubBarTime;
        endSubBarTime = startSubBarTime + totalSubBarSec;
        startSubBarValue = startValue_p;
        endSubBarValue = endValue_p;

        if (endSubBarValue > startValue_p)
        {
            startSubBarValue = 1f;
        }
    }

}
