using UnityEngine;

/// <summary>
/// One coin of a burst (UIBounceCoinMaker). It bounces as its options say, then flies to the
/// currency counter and reports its collection. In game it follows the game clock, which stops
/// with the game.
/// </summary>
public class UIBounceCoin : MonoBehaviour
{
	public delegate void OnAcquire();

	public UISprite sprCoin;

	private bool isInGame;
	private OnAcquire onAcquire;
	private BounceCurrencyOptions option;
	private Vector3 speed;
	private float lifeSec;
	private float elapsedSec;
	private Vector3 acquireStartPosition;

	public void Init(BounceCoinData data_p, bool isInGame_p, OnAcquire onAcquire_p)
	{
		gameObject.SetActive(true);
		isInGame = isInGame_p;
		onAcquire = onAcquire_p;
		sprCoin.spriteName = UIUtil.GetCurrencyIconSpriteName(data_p.type);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one * data_p.coinScale;
	}

	public void SetRandomMovingDatas(BounceCurrencyOptions option_p)
	{
		option = option_p;
		speed = new Vector3(Random.Range(option_p.minSpeedX, option_p.maxSpeedX), Random.Range(option_p.minSpeedY, option_p.maxSpeedY), 0f);
		lifeSec = Random.Range(option_p.minLifeSec, option_p.maxLifeSec);
		elapsedSec = 0f;
	}

	public void Refresh()
	{
		float deltaTime = isInGame ? GamePlay.deltaTime : Time.deltaTime;
		elapsedSec += deltaTime;

		if (elapsedSec < lifeSec)
		{
			speed.y += option.gravity * deltaTime;
			Vector3 pos = transform.localPosition + speed * deltaTime;
			if (pos.y < option.floorY)
			{
				pos.y = option.floorY;
				speed = new Vector3(speed.x * option.bounceRate, -speed.y * option.bounceRate, 0f);
			}
			transform.localPosition = pos;
			acquireStartPosition = pos;
		}
		else if (elapsedSec < lifeSec + option.acquireSec)
		{
			transform.localPosition = Vector3.Lerp(acquireStartPosition, option.acquirePosition, (elapsedSec - lifeSec) / option.acquireSec);
		}
		else
		{
			Disable();
			if (onAcquire != null)
				onAcquire();
		}
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
