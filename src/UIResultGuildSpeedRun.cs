/// <summary>
/// A guild battle's result: each player's place, time or points and reward, as a battle's.
/// </summary>
public class UIResultGuildSpeedRun : UIResultBattle
{
}
