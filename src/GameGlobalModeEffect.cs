/*
 * Unity component that only holds an array of GameGlobalEffect sources.
 */
using UnityEngine;

public class GameGlobalModeEffect : MonoBehaviour
{
	public GameGlobalEffect[] effectSources;
}
