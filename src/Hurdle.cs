/// <summary>
/// An obstacle standing on the field: running or falling into it hurts the player.
/// </summary>
public class Hurdle : FieldObject
{
	public const float DAMAGE = 30f;

	public FieldHitBox hitbox = new FieldHitBox();

	private bool isCrashed;
	private string blockColor = string.Empty;

	public void Init(float x_p, float y_p)
	{
		base.Init();
		isCrashed = false;
		SetX(x_p);
		SetY(y_p);
		SetZ((int)GamePlay.PossitionDepth.Field);
		hitbox.SetBoxRange(-0.7f, 0.7f, 1.6f, 0f);
		hitbox.RefreshData(x_p, y_p);
		RenderPos();
	}

	public bool IsHit(Player player_p)
	{
		return isCrashed == false && hitbox.IsHit(player_p.hitbox);
	}

	/// <summary>
	/// On the Qube's stage the blocks take the Qube's colour when it changes.
	/// </summary>
	public void BlockColorChange()
	{
		blockColor = BossD.qubeColor;
	}

	public string GetBlockColor() { return blockColor; }

	/// <summary>
	/// The block breaks: it hurts no more and goes from the field.
	/// </summary>
	public void BlockCrashing()
	{
		isCrashed = true;
		GameGlobalEffectManager.instance.StartEffect(GameGlobalEffectManager.Index.GGEffectHurdleCrash, GetX(), GetY(), 0.5f);
		SetActive(false);
	}

	public bool IsCrashed() { return isCrashed; }
}
