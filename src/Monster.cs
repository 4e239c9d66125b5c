using UnityEngine;

/// <summary>
/// A monster standing on the field. Coming down on it from above knocks it away and counts in the
/// combo, which lasts while the next monster falls within COMBO_SEC (monsterComboTime is when the
/// current combo runs out); touching it any other way hurts the player.
/// </summary>
public class Monster : FieldCharacter
{
	public const float COMBO_SEC = 2f;
	public const float DAMAGE = 30f;

	public static float monsterComboTime;
	public static int monsterCombo;

	public FieldHitBox hitbox = new FieldHitBox();

	private bool isDie;

	public static void ResetCombo()
	{
		monsterComboTime = 0f;
		monsterCombo = 0;
	}

	public void Init(float x_p, float y_p)
	{
		base.Init();
		isDie = false;
		SetX(x_p);
		SetY(y_p);
		SetZ((int)GamePlay.PossitionDepth.Field);
		SetCharacter(null);
		SetDirection(false);
		StartAnimation("idle");
		hitbox.SetBoxRange(-1f, 1f, 2.4f, 0f);
		hitbox.RefreshData(x_p, y_p);
		RenderPos();
	}

	public bool IsDie()
	{
		return isDie;
	}

	/// <summary>
	/// Where the player touches it this frame (FieldHitBox.SIDE.TOP: from above); NONE once down.
	/// </summary>
	public FieldHitBox.SIDE GetHitDir(Player player_p)
	{
		if (isDie)
		{
			return FieldHitBox.SIDE.NONE;
		}
		return hitbox.GetHitDir(player_p.hitbox, player_p.GetMoveDx() * GamePlay.deltaTime, player_p.GetMoveDy() * GamePlay.deltaTime);
	}

	/// <summary>
	/// Knocked away: it flies up and off, and the combo counts it. Returns the combo reached.
	/// </summary>
	public int Die()
	{
		isDie = true;
		if (GamePlay.time > monsterComboTime)
		{
			monsterCombo = 0;
		}
		monsterCombo++;
		monsterComboTime = GamePlay.time + COMBO_SEC;

		SetMoveDx(20f);
		SetJump(30f);
		StartAnimation("die", false);
		return monsterCombo;
	}

	public void Refresh()
	{
		if (isDie && gameObject.activeSelf)
		{
			RefreshMovingDatas();
			SetAngle(GetAngle() - 720f * GamePlay.deltaTime);
			RenderPos();
		}
	}
}
