/// <summary>
/// A multiplayer participant's state; results sort by it, the players who ended first.
/// </summary>
public enum PLAYER_STATE
{
	FINISH = 0,
	DIE = 1,
	RETIRE = 2,
	DISCONNECTED = 3,
	PLAY = 4,
}
