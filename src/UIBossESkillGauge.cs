using UnityEngine;

/// <summary>
/// The charge of the ride skill of boss E's and F's stages: a bar that fills as the skill
/// charges (SetValue, 0 to 1).
/// </summary>
public class UIBossESkillGauge : MonoBehaviour
{
	public UIProgressBar pgbSkill;

	void OnDestroy()
	{
		pgbSkill = null;
	}

	public void Init()
	{
		SetValue(0f);
	}

	public void SetValue(float value_p)
	{
		pgbSkill.value = value_p;
	}
}
