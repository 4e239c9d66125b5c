using UnityEngine;

/// <summary>
/// How the coins of a burst (UIBounceCoinMaker) fly: each is thrown from the centre with a random
/// speed within these ranges, falls with gravity, bounces on the floor keeping bounceRate of its
/// speed, and after its life flies to acquirePosition in acquireSec, where it is collected.
/// </summary>
[System.Serializable]
public class BounceCurrencyOptions
{
	public float minSpeedX = -450f;
	public float maxSpeedX = 450f;
	public float minSpeedY = 600f;
	public float maxSpeedY = 1000f;
	public float gravity = -2400f;
	public float floorY = -200f;
	public float bounceRate = 0.5f;
	public float minLifeSec = 0.8f;
	public float maxLifeSec = 1.2f;
	public float acquireSec = 0.3f;
	public Vector3 acquirePosition = new Vector3(0f, 330f, 0f);
}
