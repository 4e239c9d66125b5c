using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a run has earned: score, gold, crystals and rubies. GetPlayResult is the result the web
/// API is told at the end.
/// </summary>
public class GameScoreData
{
	private float score;
	private float gold;
	private int crystal;
	private int ruby;
	private float goldBonusRate;

	public void AddScore(float score_p) { score += score_p; }
	public void AddGold(float gold_p) { gold += gold_p; }
	public void AddCrystal(int crystal_p) { crystal += crystal_p; }
	public void AddRuby(int ruby_p) { ruby += ruby_p; }

	public float GetTotalScore() { return score; }
	public float GetTotalGold() { return gold; }

	/// <summary>
	/// The gold picked up earns rate_p more at the end (0.1 for 10%).
	/// </summary>
	public void SetGoldBonusRate(float rate_p) { goldBonusRate = rate_p; }
	public float GetBaseGold() { return gold; }
	public float GetBonusGold() { return Mathf.Floor(gold * goldBonusRate); }

	public Dictionary<string, string> GetPlayResult(bool isClear_p, int bestCombo_p)
	{
		return new Dictionary<string, string> {
			{ "SCORE", ((long)score).ToString() },
			{ "GOLD", ((int)(gold + GetBonusGold())).ToString() },
			{ "CRYSTAL", crystal.ToString() },
			{ "RUBY", ruby.ToString() },
			{ "COMBO", bestCombo_p.ToString() },
			{ "CLEAR", isClear_p ? "Y" : "N" },
		};
	}
}
