/// <summary>
/// Why the player stands still for a while: knocked by a hit, out of a race, or down for good.
/// </summary>
public enum HIT_STOP_MODE
{
	NONE,
	DAMAGE,
	RETIRE,
	DIE,
}
