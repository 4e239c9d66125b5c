using UnityEngine;

/// <summary>
/// The ride skill button of boss E's stage. Once shown as possible (StartPossibleBossERideSkill)
/// it charges over CHARGE_SEC on GamePlay's clock, filling its gauge; then it is ready, and
/// ClearBossERideSkill puts it back to empty.
/// </summary>
public class UIBossESkill : MonoBehaviour
{
	public const float CHARGE_SEC = 5f;

	public UISprite sprReady;

	private UIBossESkillGauge gauge;
	private bool isCharging;
	private GameTimeObject chargeTimer = new GameTimeObject();

	void OnDestroy()
	{
		sprReady = null;
		gauge = null;
	}

	public void Init(UIBossESkillGauge gauge_p)
	{
		gauge = gauge_p;
		ClearBossERideSkill();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void StartPossibleBossERideSkill()
	{
		isCharging = true;
		chargeTimer.StartTime(CHARGE_SEC);
	}

	public void ClearBossERideSkill()
	{
		isCharging = false;
		sprReady.gameObject.SetActive(false);
		gauge.SetValue(0f);
	}

	public bool IsReady()
	{
		return sprReady.gameObject.activeSelf;
	}

	public void Refresh()
	{
		if (isCharging)
		{
			gauge.SetValue(chargeTimer.GetTimeRate());
			if (chargeTimer.IsEndTime())
			{
				isCharging = false;
				sprReady.gameObject.SetActive(true);
			}
		}
	}
}
