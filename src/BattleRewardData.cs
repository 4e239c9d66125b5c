/// <summary>
/// What one placing of a multiplayer game gives, as the result screen shows it.
/// </summary>
public class BattleRewardData
{
	public string exp;
	public string gold;
	public string guildExp;
	public string guildCoin;

	/// <summary>
	/// From "EXP:n,GOLD:n,GXP:n,GCOIN:n"; a missing type shows "0".
	/// </summary>
	public BattleRewardData(string reward_p)
	{
		System.Collections.Generic.Dictionary<string, string> rewards = Util.StringToDictionary(reward_p);
		exp = rewards.ContainsKey("EXP") ? rewards["EXP"] : "0";
		gold = rewards.ContainsKey("GOLD") ? rewards["GOLD"] : "0";
		guildExp = rewards.ContainsKey("GXP") ? rewards["GXP"] : "0";
		guildCoin = rewards.ContainsKey("GCOIN") ? rewards["GCOIN"] : "0";
	}
}
