/*
 * Ride timer panel. Each Refresh reads the seconds left and shows them as a whole-second label
 * plus a separate two-decimal fraction, moving both labels right once the value reaches 100. The
 * time normally comes from the first player's RIDE skill. After SetBonusMode(true) it comes from
 * the boss cached at that call, and running out either hides the panel or ends the boss fight and
 * freezes the gauge.
 */
using UnityEngine;

public class UIRideGauge : MonoBehaviour {
    public UILabel lblLeftTime;
    public UILabel lblLeftTime_2;
    public Renderer flagRenderer;
    public Material[] flagMaterial;

    public Animation rideGaugeAni;

    bool isBonus;
    bool isStopGauge;

    BossCommon curBoss;
    float leftSec;
    Vector3 leftSecDefaultPos = new Vector3(6, 0, 0);
    Vector3 leftSecDefaultPos_2 = new Vector3(8.2f, -6, 0);

    Vector3 leftSecWidePos = new Vector3 (16, 0, 0);
    Vector3 leftSecWidePos_2 = new Vector3 (16.7f, -6, 0);

    void OnDestroy () {
        flagRenderer = null;
        lblLeftTime = null;
        lblLeftTime_2 = null;
    }

    /// <summary>
    /// Material index 1 is used for flying and 0 otherwise, so flagMaterial needs both entries.
    /// </summary>
    public void SetRideType (bool isFly_p) {
        gameObject.SetActive (true);

        if (isFly_p) {
            flagRenderer.material = flagMaterial[1];
        } else {
            flagRenderer.material = flagMaterial[0];
        }
    }

    public void PlayRideGaugeAni () {
        rideGaugeAni.Play ();
    }

    public void StopRideGaugeAni () {
        rideGaugeAni.Stop ();
    }

    public void SetBonusMode(bool _mode) {
        isBonus = _mode;
        if(isBonus) {
            // Refresh in bonus mode uses this cached boss rather than looking it up again.
            curBoss = GameObjectManager.instance.GetBoss();
        }
    }

    public void HideRideGague() {
        gameObject.SetActive(false);
    }

    public void ShowRideGague() {
        gameObject.SetActive(true);
    }

    public void Refresh() {
        // Once stopped, nothing updates again, so the finish animation and GameOver below run only
        // once.
        if (isStopGauge) {
            return;
        }

        leftSec = GamePlay.instance.players[0].GetSkillLeftSec(Status.STATUS_T.RIDE);
        if (isBonus)
        {
			// A StarFish boss only hides the panel at zero and keeps refreshing. Other bosses stop
			// the gauge and end the fight.
			if (curBoss.GetBossType () == BossCommon.BossType.StarFish) {
				leftSec = curBoss.GetBossLeftSec ();
				if(leftSec <= 0){
					HideRideGague();
				}
			} else {
				leftSec = curBoss.GetBossLeftSec ();
				if (leftSec <= 0) {
					isStopGauge = true;
					UIGamePlayBase.instance.uiBossB.uiResultBoss.InitBossFinishAni ();
					GameObjectManager.instance.GetBoss().GameOver (true);
				}
			}
        }
        
        // Rounding before flooring lets a carry show up, e.g. 4.996 → 5.00 → "5", which matches
        // ".00" from the fraction below.
        string _sec = string.Format("{0:##0}", Mathf.Floor(Mathf.Round(leftSec * 100f) / 100f));
        // The whole-second part is cut down after rounding to two decimals, so 12.6 shows as "12"
        // next to ".60".
        string _milisec = string.Format("{0:000.00}", leftSec).Substring(3, 3);

        lblLeftTime.text = _sec;
        lblLeftTime_2.text = _milisec;

        // From 100 seconds up the whole part has three digits, so both labels move to the wider
        // positions.
        if (leftSec >= 100f)
        {
            lblLeftTime.gameObject.transform.localPosition = leftSecWidePos;
            lblLeftTime_2.gameObject.transform.localPosition = leftSecWidePos_2;
        }
        else
        {
            lblLeftTime.gameObject.transform.localPosition = leftSecDefaultPos;
            lblLeftTime_2.gameObject.transform.localPosition = leftSecDefaultPos_2;
        }
    }

}
