/*
 * Boss ride-time bar. After Init and StartOpening, it counts its label up to the boss's full
 * duration. Each Refresh in PLAY then shows the boss's remaining seconds as text and bar fill. A
 * drop of more than 3 seconds between refreshes is treated as a hit: a back bar drains to the new
 * value over 0.5 s, and the ride sprite flashes red for 0.12 s. At zero the state moves to END and
 * the boss's GameOver(true) is called.
 */
using UnityEngine;
using System.Collections;

public class UIRideSecGauge : MonoBehaviour {
	/// <summary>
	/// Steps run OPENING (set by Init), then PLAY (after the opening count), then END. Refresh only
	/// acts in PLAY; READY is the default before Init.
	/// </summary>
	private enum STATUS_STEP {READY, OPENING, PLAY, END};

	public UIProgressBar pgbRideSec;
	public UILabel lblRideSec;
	public UISprite spriteRide;
	public UISprite spriteBack;
    public UISprite spriteColor;

	private STATUS_STEP status;
    private BossCommon.BossType bossType;

	/// <summary>
	/// True while the drain effect runs; during that time Refresh leaves the back bar and
	/// lastRideSec to the coroutine.
	/// </summary>
	private bool isAttacked;
	private float rideMaxSec;
	private float rideSec;
	/// <summary>
	/// Starts at 0, so the first refresh in PLAY cannot see a drop.
	/// </summary>
	private float lastRideSec;

    private float testStartTime;
    private float testEndTime;
    private float testTotalSec;

    private float effectStartTime;
	private float effectEndTime;
	private float effectStartValue;
	private float effectEndValue;

	private float waitingStartTime;
	private float waitingEndTime;
	private float waitingSec;

    Color32 redColor = new Color32(120, 0, 0, 255);
    Color32 greenColor = new Color32(30, 71, 0, 255);
    Color32 normalColor = new Color32 (101, 193, 219, 255);

    void OnDestroy () {
        pgbRideSec = null;
        lblRideSec = null;
        spriteRide = null;
        spriteBack = null;
        spriteColor = null;
    }

	public void Init(BossCommon.BossType bossType_p) {
        bossType = bossType_p;

        status = STATUS_STEP.OPENING;
		// The full duration is read once here; the bar value is the time left divided by it.
		rideMaxSec = GameObjectManager.instance.GetBoss().GetDurationSec();
		lblRideSec.text = string.Format("{0:0}sec", 0);

        SetSpriteRide();
	}

	public void Refresh () {
		if (status == STATUS_STEP.PLAY) {
			rideSec = GameObjectManager.instance.GetBoss().GetBossLeftSec();
			lblRideSec.text = string.Format("{0:0}sec", rideSec);
			pgbRideSec.value = rideSec / rideMaxSec;
			if (!isAttacked)
			{
				// A fall from 20 to 16 (4 s) starts the drain and flash. A fall from 20 to 18 just
				// sets the back bar to the new fill.
				if (lastRideSec - rideSec > 3.0f) {
					StopCoroutine ("StartHpEffect");
					StartCoroutine (StartHpEffect (lastRideSec, rideSec));

					StopCoroutine ("HitProcess");
					StartCoroutine ("HitProcess");
				} 
				else {
					spriteBack.fillAmount = pgbRideSec.value;
				}
				lastRideSec = rideSec;
			}

            // Leaving PLAY here means GameOver is called only once.
            if(rideSec <= 0.0f) {
                status = STATUS_STEP.END;
                GameObjectManager.instance.GetBoss().GameOver(true);
            }

        }
	}

	public void StartOpening() {
		StartCoroutine("StartOpeingProcess");
	}

	/// <summary>
	/// The label counts from 0 to the full duration over 0.83 s of GamePlay.time. PLAY is set only
	/// afterwards, so earlier Refresh calls do nothing.
	/// </summary>
	private IEnumerator StartOpeingProcess() {
        testTotalSec = 0.83f;
		testStartTime = GamePlay.time;
		testEndTime = testStartTime + testTotalSec;

		while(GamePlay.time < testEndTime) {
			rideSec = Mathf.Lerp(0, rideMaxSec, (GamePlay.time - testStartTime) / testTotalSec);
			lblRideSec.text = string.Format("{0:0}sec", (int)(rideSec + 0.5f));
			yield return null;
		}
		status = STATUS_STEP.PLAY;
	}

	private IEnumerator StartHpEffect(float startRideSec_p, float endRideSec_p) {
        // The flag is set before the one-frame wait, so Refresh stops touching the back bar at
        // once.
        isAttacked = true;
        yield return null;

        effectStartTime = GamePlay.time;
		effectEndTime = effectStartTime + 0.5f;
		effectStartValue = startRideSec_p;
		effectEndValue = endRideSec_p;

		while(GamePlay.time < effectEndTime)  {
			// The target is read again each frame, so further hits during the drain pull it lower.
			effectEndValue = GameObjectManager.instance.GetBoss().GetBossLeftSec();
			lastRideSec = MathDatas.easeIn(GamePlay.time - effectStartTime, effectStartValue, (effectEndValue - effectStartValue), 1, 0.5f);
			spriteBack.fillAmount = lastRideSec / rideMaxSec;
			yield return null;
		}
		// Snaps the back bar to the real fill and hands control back to Refresh.
		spriteBack.fillAmount = pgbRideSec.value;
        isAttacked = false;
    }

    private IEnumerator HitProcess() {

        SetSpriteRide ("red");

        waitingStartTime = GamePlay.time;
        waitingEndTime = waitingStartTime + 0.12f;
        while (GamePlay.time <= waitingEndTime) {
            yield return null;
        }

        // After the red flash the sprite turns green if the first player is poisoned, and
        // otherwise returns to normal.
        if (GamePlay.instance.players [0].IsPoison ()) {
            SetSpriteRide ("green");
        } else {
            SetSpriteRide ();
        }
    }

    public void Stop () {
        StopCoroutine ("StartHpEffect");
        StopCoroutine ("HitProcess");
    }

    public void SetSpriteRide (string color_p = "") {
        // Only Kuppo and BlueDragon change anything; BlueDragon ignores the colour and always sets
        // the same sprite.
        switch (bossType) {
            case BossCommon.BossType.Kuppo:
                SetSpriteRideKuppo (color_p);
                break;
            case BossCommon.BossType.BlueDragon:
               SetSpriteColorBossE ();
                break;
        }
    }

    private void SetSpriteRideKuppo (string color_p) {
        // Any string other than "red" or "green", including the empty default, gives the normal
        // colour and sprite.
        switch (color_p) {
            case "red":
                spriteColor.color = redColor;
                    spriteRide.spriteName = "Boss_PetImage_griffin07";
                break;
            case "green":
                spriteColor.color = greenColor;
                    spriteRide.spriteName = "Boss_PetImage_griffin04";
                break;
            default:
                spriteColor.color = normalColor;
                    spriteRide.spriteName = "Boss_PetImage_griffin01";
                break;
        }
    }

    private void SetSpriteColorBossE () {
        spriteRide.spriteName = "Boss_PetImage_Dragon01";
    }
}
