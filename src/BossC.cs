/// <summary>
/// The cloud boss (stage C): the run clears its clouds, DAMAGE_PER_UNIT of its health for each
/// unit the player covers, while its clock (DURATION_SEC) runs. Cleared at no health left; at the
/// end of its time the stage ends on what was cleared.
/// </summary>
public class BossC : BossCommon
{
	public const float DURATION_SEC = 60f;
	public const float DAMAGE_PER_UNIT = 100f;

	private float lastPlayerX;

	public override void Init(string bossCode_p, int bossLevel_p)
	{
		base.Init(bossCode_p, bossLevel_p);
		bossType = BossType.Cloudy;
		SetDurationSec(DURATION_SEC);
		lastPlayerX = targetPlayer.GetX();
	}

	protected override void SetAction(ACTION_STEP actionStep_p)
	{
		base.SetAction(actionStep_p);
		if (actionStep == ACTION_STEP.OPENING)
		{
			UIGamePlayBase.instance.uiBossC.ShowBossIntroAni();
			StartMoving(ACTION_STEP.OPENING_END, baseDx, baseDy, 1f, 0f);
		}
		else if (actionStep == ACTION_STEP.OPENING_END)
		{
			UIGamePlayBase.instance.uiBossC.HideBossIntroAni();
			UIGamePlayBase.instance.uiBossC.ShowBossStartAni();
			UIGamePlayBase.instance.uiBossC.bossInfo.Init();
			UIGamePlayBase.instance.uiBossC.bossInfo.AnimateShow();
			SetDurationSec(DURATION_SEC);
			bossStatus = BOSS_STATUS.PLAY;
			StartAnimation("idle");
		}
	}

	public override void Refresh(Player player_p)
	{
		SetX(player_p.GetX() + moveX);
		SetY(GameCameraManager.instance.GetY() + moveY);
		if (bossStatus == BOSS_STATUS.PLAY)
		{
			Damage((player_p.GetX() - lastPlayerX) * DAMAGE_PER_UNIT);
			UIGamePlayBase.instance.uiBossC.bossInfo.RefreshHealth();
			if (GetHealth() <= 0f)
			{
				GameOver(false);
			}
		}
		lastPlayerX = player_p.GetX();
		base.Refresh(player_p);
	}

	/// <summary>
	/// Once: cleared when no health is left.
	/// </summary>
	public override void GameOver(bool time_p)
	{
		if (bossStatus == BOSS_STATUS.OVER)
		{
			return;
		}
		base.GameOver(time_p);
		UIGamePlayBase.instance.uiBossC.uiResultBoss.InitBossFinishAni();
		GamePlay.instance.StartGameEnd(GetHealth() <= 0f, 0.5f);
	}

	/// <summary>
	/// The share of its health left, 0 to 1.
	/// </summary>
	public float GetBossHpPercent()
	{
		return GetHealth() / GetMaxHealth();
	}
}
