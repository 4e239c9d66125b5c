/*
 * Drives the Kuppo boss HUD. Init sets up the HP and ride gauges, loads localized boss and player
 * names, moves the versus and explosion effects under the shared effects panel with both stopped,
 * and hides the HUD. The Show methods activate the root with one or both gauges, and Hide stops
 * the gauges first. The animator methods play the intro or its replay and turn the animator off
 * again.
 */
using REAL;

using UnityEngine;

public class UIGameBossInfo : MonoBehaviour
{
    public UIRideSecGauge rideSecGauge;
    public UIBossHpGauge bossHpGauge;
    public UILabel lblBossName;
    public UILabel lblPlayerName;
    public Animator uiAnimator;
    public GameObject[] effectObjs;
    public GameEffect versusEffect;
    public GameEffect kupoExplosionEffect;

    private void OnDestroy()
    {
        rideSecGauge = null;
        bossHpGauge = null;
        lblBossName = null;
        lblPlayerName = null;
        uiAnimator = null;
        if (effectObjs != null)
        {
            for (int i = 0; i < effectObjs.Length; i++)
            {
                effectObjs[i] = null;
            }
        }
        versusEffect = null;
        kupoExplosionEffect = null;
    }

    public void Init()
    {
        bossHpGauge.Init(BossCommon.BossType.Kuppo);
        rideSecGauge.Init(BossCommon.BossType.Kuppo);
        // The name key carries the story boss level; level 2, for example, reads
        // TEXT_STORY_BOSS_INGAME_NAME_A_2.
        lblBossName.text = TextDataManager.instance.GetText(string.Format("TEXT_STORY_BOSS_INGAME_NAME_A_{0}", GamePlayData.readyStoryBossLevel));

        lblPlayerName.text = TextDataManager.instance.GetText("TEXT_STORY_BOSS_INGAME_CHARNAME_A");

        // Once reparented, these effects no longer follow this object's active state, so hiding
        // the HUD leaves them as they are.
        this.versusEffect.transform.parent = UIGamePlayBase.instance.pnlEffects;
        this.versusEffect.transform.localScale = GamePlay.vec3One;
        this.versusEffect.transform.localPosition = new Vector3(-27.0f, 266.0f, 29.1f);
        this.versusEffect.StopEffect();

        this.kupoExplosionEffect.transform.parent = UIGamePlayBase.instance.pnlEffects;
        this.kupoExplosionEffect.transform.localScale = GamePlay.vec3One;
        this.kupoExplosionEffect.transform.localPosition = GamePlay.vec3Zero;
        this.kupoExplosionEffect.StopEffect();

        this.gameObject.SetActive(false);

    }


    public void ShowBossHpGauge()
    {
        this.gameObject.SetActive(true);
        bossHpGauge.gameObject.SetActive(true);
    }

    public void ShowRideSecGauge()
    {
        this.gameObject.SetActive(true);
        rideSecGauge.gameObject.SetActive(true);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        ShowBossHpGauge();
        ShowRideSecGauge();
    }

    public void Hide()
    {
        bossHpGauge.Stop();
        rideSecGauge.Stop();
        this.gameObject.SetActive(false);

    }

    public void AnimatorShow()
    {
        GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_VS");
        this.uiAnimator.enabled = true;
        uiAnimator.SetTrigger("start");
    }

    public void AnimatorReShow()
    {
        this.uiAnimator.enabled = true;
        // Rebind resets the animator to its default state so start2 plays from the beginning.
        this.uiAnimator.Rebind();
        uiAnimator.SetTrigger("start2");
    }

    public void AnimatorHide()
    {
        // Disabling the animator leaves animated values where they are, so the effect objects are
        // switched off one by one.
        this.uiAnimator.enabled = false;
        for (int i = 0; i < effectObjs.Length; ++i)
        {
            effectObjs[i].SetActive(false);
        }
    }

    public void Refresh()
    {
        rideSecGauge.Refresh();
    }

    public void StartOpeing()
    {
        bossHpGauge.StartOpening();
        rideSecGauge.StartOpening();
    }
}
