/// <summary>
/// One step of the rank-up bonus: reaching rank gives gold, and ruby on the bought track.
/// </summary>
public class RankUpBonus
{
	public int rank;
	public int gold;
	public int ruby;

	/// <summary>
	/// From "rank:gold:ruby"; missing parts are 0.
	/// </summary>
	public RankUpBonus(string data_p)
	{
		string[] split = data_p.Split(':');
		rank = Util.ParseInt(split[0]);
		gold = split.Length > 1 ? Util.ParseInt(split[1]) : 0;
		ruby = split.Length > 2 ? Util.ParseInt(split[2]) : 0;
	}
}
