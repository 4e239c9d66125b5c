/// <summary>
/// Boss F's stage's skill charge: the same bar as boss E's, which the stage hides between phases.
/// </summary>
public class UIBossFSkillGauge : UIBossESkillGauge
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
