/// <summary>
/// A burst of coins for an amount of currency: gold splits into coins of 100, 10 and 1 (see
/// BounceCoinData), other currencies give one coin per unit; at most MAX_COIN_COUNT coins of a size.
/// </summary>
public class KickCoinData
{
	public const int MAX_COIN_COUNT = 10;

	public string type;
	public int amount;
	public int smallCoinCount;
	public int midiumCoinCount;
	public int largeCoinCount;

	public KickCoinData(string type_p, int amount_p)
	{
		type = type_p;
		amount = amount_p;
		if (type_p == BounceCoinData.GOLD)
		{
			largeCoinCount = UnityEngine.Mathf.Min(amount_p / 100, MAX_COIN_COUNT);
			midiumCoinCount = UnityEngine.Mathf.Min(amount_p % 100 / 10, MAX_COIN_COUNT);
			smallCoinCount = UnityEngine.Mathf.Min(amount_p % 10, MAX_COIN_COUNT);
		}
		else
		{
			midiumCoinCount = UnityEngine.Mathf.Clamp(amount_p, 0, MAX_COIN_COUNT);
		}
	}

	public int totalCoinCount {
		get { return smallCoinCount + midiumCoinCount + largeCoinCount; }
	}
}
