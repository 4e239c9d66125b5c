using UnityEngine;

/// <summary>
/// A hunting battle's point count: the monsters brought down float their points as the pico
/// battle's picos do.
/// </summary>
public class UIGameBattleHunting : UIGameGuildPico
{
	public void RefreshHuntingPoint(int total_p, bool isGain_p)
	{
		RefreshPicoPoint(total_p, isGain_p);
	}

	public void StartDisplayHuntingPoint(int point_p, bool isGoldMonster_p, bool isBig_p, Vector3 worldPos_p)
	{
		StartDisplayPicoPoint(point_p, isGoldMonster_p, isBig_p, worldPos_p);
	}
}
