/// <summary>
/// In a speed-run battle, a marker at a screen edge for a player of the top places out of view, as
/// the guild battle's.
/// </summary>
public class UIGameBattleSpeedRunRank : UIGameGuildRankIcon
{
}
