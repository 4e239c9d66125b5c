/// <summary>
/// The top of a guild battle run's HUD: the same time, place and hearts as a battle's.
/// </summary>
public class UIGameGuildInfo : UIGameBattleInfo
{
}
