/*
 * Drives the blue dragon boss HUD in the same way as the Kuppo HUD, plus a ride-skill panel and
 * its gauge. Init links the skill to its gauge, sets the names and hides both. isActivated, set by
 * Show and cleared by Hide, lets Refresh update the ride gauge and skill only while shown. The
 * skill panel is shown and hidden on its own through ShowSkillGuage and HideSkillGuage.
 */
using REAL;

using UnityEngine;

public class UIGameBossInfoE : MonoBehaviour
{
    public UIRideSecGauge rideSecGauge;
    public UIBossHpGauge bossHpGauge;
    public UIBossESkill bossESkill;
    public UIBossESkillGauge bossESkillGauge;
    public UILabel lblBossName;
    public UILabel lblPlayerName;
    public Animator uiAnimator;
    public GameObject[] effectObjs;
    private bool isActivated;

    private void OnDestroy()
    {
        rideSecGauge = null;
        bossHpGauge = null;
        bossESkill = null;
        bossESkillGauge = null;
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
    }

    public void Init()
    {
        bossHpGauge.Init(BossCommon.BossType.BlueDragon);
        rideSecGauge.Init(BossCommon.BossType.BlueDragon);
        // The name key is suffixed with the story boss level.
        lblBossName.text = TextDataManager.instance.GetText(string.Format("TEXT_STORY_BOSS_INGAME_NAME_E_{0}", GamePlayData.readyStoryBossLevel));

        lblPlayerName.text = TextDataManager.instance.GetText("TEXT_STORY_BOSS_INGAME_CHARNAME_E");

        // 보스E 스킬 게이지 초기화
        bossESkill.Init(bossESkillGauge);
        bossESkillGauge.Init();
        bossESkill.Hide();
        Hide();
    }

    /// <summary>
    /// Unlike the Kuppo HUD, these only activate the gauge, so the root must be shown through Show.
    /// </summary>
    public void ShowBossHpGauge()
    {
        bossHpGauge.gameObject.SetActive(true);
    }

    public void ShowRideSecGauge()
    {
        rideSecGauge.gameObject.SetActive(true);
    }

    public void Show()
    {
        isActivated = true;
        this.gameObject.SetActive(true);
        ShowBossHpGauge();
        ShowRideSecGauge();
    }

    public void Hide()
    {
        isActivated = false;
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
        this.uiAnimator.Rebind();
        uiAnimator.SetTrigger("start2");
    }


    /// <summary>
    /// Makes the ride skill usable as it is shown; HideSkillGuage clears it before hiding.
    /// </summary>
    public void ShowSkillGuage()
    {
        bossESkill.Show();
        bossESkill.StartPossibleBossERideSkill();
    }
    public void HideSkillGuage()
    {
        bossESkill.ClearBossERideSkill();
        bossESkill.Hide();
    }

    /// <summary>
    /// Here the berserk state only swaps the HP gauge's boss sprite.
    /// </summary>
    public void SetBersek()
    {
        bossHpGauge.SetSpriteBoss();
    }

    public void AnimatorHide()
    {
        this.uiAnimator.enabled = false;
        for (int i = 0; i < effectObjs.Length; ++i)
        {
            effectObjs[i].SetActive(false);
        }
    }

    public void Refresh()
    {
        if (!isActivated)
        {
            return;
        }
        
        rideSecGauge.Refresh();
        bossESkill.Refresh();
    }

    public void StartOpeing()
    {
        bossHpGauge.StartOpening();
        rideSecGauge.StartOpening();
    }
}
