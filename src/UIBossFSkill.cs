/// <summary>
/// The bubble shot button of boss F's stage: it charges and readies as boss E's ride skill does.
/// </summary>
public class UIBossFSkill : UIBossESkill
{
}
