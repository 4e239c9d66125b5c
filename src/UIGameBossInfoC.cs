/*
 * Shows the C boss HUD. Init takes the boss from GameObjectManager as BossC, records its health,
 * sets the two name labels and the timer, and hides the panel. Refresh updates the countdown only
 * while the panel is shown. RefreshHealth updates the bar only when the whole-number health
 * changes. RefreshTimer ends the game once the boss's time runs out.
 */
using REAL;
using UnityEngine;

public class UIGameBossInfoC : MonoBehaviour
{
    private bool isActivated;
    private BossC targetBoss;

    public Animator animator;

    public UIProgressBar pbBossHealth;

    public UILabel lblBossName1;

    public UILabel lblBossName2;

    public UILabel lblBossTime1;

    public UILabel lblBossTime2;

    /// <summary>
    /// Last whole-number health drawn; the bar is recomputed only when this changes.
    /// </summary>
    private int lastHealth;

    private int curHealth;

    private float leftSec;

    /// <summary>
    /// Base label positions, plus left shifts applied when the seconds have fewer digits.
    /// </summary>
    private Vector3 leftSecDefaultPos1 = new Vector3(-18f, 0f, 0f);
    private Vector3 leftSecDefaultPos2 = new Vector3(34f, -3f, 0f);
    private Vector3 leftSec2Gab = new Vector3(-10f, 0f, 0f);
    private Vector3 leftSec1Gab = new Vector3(-20f, 0f, 0f);

    private void OnDestroy()
    {
        animator = null;
        pbBossHealth = null;
        lblBossName1 = null;
        lblBossName2 = null;
        lblBossTime1 = null;
        lblBossTime2 = null;
    }

    public void Init()
    {
        targetBoss = GameObjectManager.instance.GetBoss() as BossC;

        if (targetBoss != null)
        {
            lastHealth = (int)targetBoss.GetHealth();
            pbBossHealth.value = 1.0f;
        }

        lblBossName1.text = TextDataManager.instance.GetText("TEXT_STORY_BOSS_INGAME_NAME_C1");
        lblBossName2.text = TextDataManager.instance.GetText("TEXT_STORY_BOSS_INGAME_NAME_C2");

        RefreshTimer();

        Hide();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        isActivated = true;
    }

    public void AnimateShow()
    {
        Show();
        animator.enabled = true;
        animator.SetTrigger("start");
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        isActivated = false;
    }

    public void Refresh()
    {
        if (!isActivated)
        {
            return;
        }

        RefreshTimer();
    }

    public void RefreshHealth()
    {
        if (targetBoss != null)
        {
            curHealth = (int)targetBoss.GetHealth();

            if (curHealth != lastHealth)
            {
                lastHealth = curHealth;
                // The bar value is the lost share of max health: (max - current) / max.
                pbBossHealth.value = (targetBoss.GetMaxHealth() - lastHealth) / targetBoss.GetMaxHealth();
            }
        }
    }

    private void RefreshTimer()
    {
        leftSec = targetBoss.GetBossLeftSec();

        // Time at or below zero calls GameOver(true) and shows the labels as 0 and .00.
        if (leftSec <= 0)
        {
            targetBoss.GameOver(true);
            leftSec = 0.0f;
        }

        lblBossTime1.text = Mathf.FloorToInt(leftSec).ToString();
        lblBossTime2.text = "." + leftSec.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).Split('.')[1];

        // Labels shift left as the integer part loses digits. At 45.678 s they read 45 and .68 and
        // sit at x -28 and 24; below 10 s they shift by 20 instead.
        if (leftSec >= 100.0f)
        {
            lblBossTime1.transform.localPosition = leftSecDefaultPos1;
            lblBossTime2.transform.localPosition = leftSecDefaultPos2;
        }
        else if (leftSec >= 10.0f)
        {
            lblBossTime1.transform.localPosition = leftSecDefaultPos1 + leftSec2Gab;
            lblBossTime2.transform.localPosition = leftSecDefaultPos2 + leftSec2Gab;
        }
        else
        {
            lblBossTime1.transform.localPosition = leftSecDefaultPos1 + leftSec1Gab;
            lblBossTime2.transform.localPosition = leftSecDefaultPos2 + leftSec1Gab;
        }
    }
}
