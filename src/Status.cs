using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's timed states (riding, the item buffs): each is on from its start until its end on
/// GamePlay's clock.
/// </summary>
public class Status
{
	public enum STATUS_T
	{
		RIDE,
		MAGNET,
		GRADE_CHANGE_OBJECT,
		GRADE_CHANGE_MONSTER,
		COMBO_FEVER,
		SCORE_BONUS,
		ITEM_BUBBLE,
		POISON,
	}

	private Dictionary<STATUS_T, float> endTimes = new Dictionary<STATUS_T, float>();

	public void Clear()
	{
		endTimes.Clear();
	}

	/// <summary>
	/// On for sec_p from now; a state already on runs until the later of the two ends.
	/// </summary>
	public void StartStatus(STATUS_T type_p, float sec_p)
	{
		endTimes[type_p] = GamePlay.time + Mathf.Max(GetLeftSec(type_p), sec_p);
	}

	public bool IsStatus(STATUS_T type_p)
	{
		return GetLeftSec(type_p) > 0f;
	}

	/// <summary>
	/// Seconds left, 0 when off.
	/// </summary>
	public float GetLeftSec(STATUS_T type_p)
	{
		float endTime;
		if (endTimes.TryGetValue(type_p, out endTime) && endTime > GamePlay.time)
		{
			return endTime - GamePlay.time;
		}
		return 0f;
	}
}
