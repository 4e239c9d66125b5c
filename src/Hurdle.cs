/// <summary>
/// An obstacle standing on the field: running or falling into it hurts the player.
/// </summary>
public class Hurdle : FieldObject
{
	public const float DAMAGE = 30f;

	public FieldHitBox hitbox = new FieldHitBox();

	public void Init(float x_p, float y_p)
	{
		base.Init();
		SetX(x_p);
		SetY(y_p);
		SetZ((int)GamePlay.PossitionDepth.Field);
		hitbox.SetBoxRange(-0.7f, 0.7f, 1.6f, 0f);
		hitbox.RefreshData(x_p, y_p);
		RenderPos();
	}

	public bool IsHit(Player player_p)
	{
		return hitbox.IsHit(player_p.hitbox);
	}
}
