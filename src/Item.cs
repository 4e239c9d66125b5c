using UnityEngine;

/// <summary>
/// A pickup of the field: coins (gold), crystals, rubies and the buff items. The player takes it
/// when its centre comes within the item's reach; with the magnet on, items near the player fly
/// to it first.
/// </summary>
public class Item : ItemBase
{
	public enum TYPE
	{
		NONE,
		COIN1,
		COIN4,
		CRYSTAL,
		RUBY,
		MAGNET,
		SCORE_BONUS,
	}

	public const float MAGNET_RANGE = 12f;
	public const float MAGNET_SPEED = 60f;

	private TYPE type = TYPE.NONE;
	private bool isPicked;

	public void Init(TYPE type_p, float x_p, float y_p)
	{
		base.Init();
		type = type_p;
		isPicked = false;
		hitDistance = 2f;
		SetX(x_p);
		SetY(y_p);
		SetZ((int)GamePlay.PossitionDepth.Item);
		RenderPos();
	}

	public TYPE GetItemType()
	{
		return type;
	}

	public bool IsPicked()
	{
		return isPicked;
	}

	public void Pickup()
	{
		isPicked = true;
		SetActive(false);
	}

	/// <summary>
	/// With the player's magnet on, an item within MAGNET_RANGE of the player's centre moves
	/// MAGNET_SPEED units a second toward it.
	/// </summary>
	public void Refresh(Player player_p)
	{
		if (player_p.IsMagnet() == false)
		{
			return;
		}
		float distance = GetDistance(GetX(), GetY(), player_p.GetCenterX(), player_p.GetCenterY());
		if (distance <= MAGNET_RANGE && distance > 0f)
		{
			float step = Mathf.Min(distance, MAGNET_SPEED * GamePlay.deltaTime) / distance;
			SetX(GetX() + (player_p.GetCenterX() - GetX()) * step);
			SetY(GetY() + (player_p.GetCenterY() - GetY()) * step);
			RenderPos();
		}
	}
}
