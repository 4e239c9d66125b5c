/// <summary>
/// Plain holder of a rank together with its exp, gold, guild exp and guild coin amounts.
/// </summary>
public class ThemaRunRankRewardData
{
	public int rank;
	public int exp;
	public int gold;
	public int guildExp;
	public int guildCoin;

	public ThemaRunRankRewardData(int rank_p, int exp_p, int gold_p, int guildExp_p, int guildCoin_p) {
		rank = rank_p;
		exp = exp_p;
		gold = gold_p;
		guildExp = guildExp_p;
		guildCoin = guildCoin_p;
	}
}
