using UnityEngine;

/// <summary>
/// The HUD's score, counting up to the run's score, and the bar of how far into the stage the
/// player is. effect_scoreBonus glows while the score bonus is on.
/// </summary>
public class UIGameScoreInfo : MonoBehaviour
{
	public UIContinuityLabel lblScore;
	public UIProgressBar pgbDistance;
	public GameObject effect_scoreBonus;

	void OnDestroy()
	{
		lblScore = null;
		pgbDistance = null;
		effect_scoreBonus = null;
	}

	public void Init()
	{
		lblScore.Init();
		pgbDistance.value = 0f;
		effect_scoreBonus.SetActive(false);
	}

	public void Refresh(float score_p, MiniMapInfo miniMapInfo_p)
	{
		lblScore.SetToScore(score_p);
		lblScore.RefreshToScoreProcess();
		if (miniMapInfo_p.distanceRate != miniMapInfo_p.lastDistanceRate)
		{
			pgbDistance.value = miniMapInfo_p.distanceRate;
		}
	}
}
