using UnityEngine;

/// <summary>
/// The game play scene's root. Its clock (time, deltaTime) is the one that in-game timers read;
/// it advances with the frames while the scene runs.
/// </summary>
public class GamePlay : MonoBehaviour
{
	public static float time;
	public static float deltaTime;

	public static readonly Vector3 vec3One = Vector3.one;
	public static readonly Vector3 vec3Zero = Vector3.zero;

	void Update()
	{
		deltaTime = Time.deltaTime;
		time += deltaTime;
	}
}
