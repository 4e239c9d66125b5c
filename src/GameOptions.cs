using UnityEngine;

/// <summary>
/// The player's device options, kept in PlayerPrefs.
/// </summary>
public static class GameOptions {

	const string ALLOW_PUSH					= "ALLOW_PUSH";
	const string GAME_PERFORMANCE			= "GAME_PERFORMANCE";
	const string SKILL_BUTTON_LEFT			= "SKILL_BUTTON_LEFT";
	const string FIXED_RESOLUTION			= "FIXED_RESOLUTION";
	const string CHAMPIONSHIP_WARP_STAGE	= "CHAMPIONSHIP_WARP_STAGE";
	const string CHECK_EVENT_NOTICE			= "CHECK_EVENT_NOTICE_";

	/// <summary>
	/// "Y" or "N", as the server takes it; allowed until the player says otherwise.
	/// </summary>
	public static bool IsAllowPush() {
		return PlayerPrefs.GetString(ALLOW_PUSH, "Y").Equals("Y");
	}

	public static void SetAllowPush(bool isAllow_p) {
		PlayerPrefs.SetString(ALLOW_PUSH, isAllow_p ? "Y" : "N");
	}

	/// <summary>
	/// 1 shows every effect, 0 leaves the costly ones out.
	/// </summary>
	public static int GetGamePerformanceLevel() {
		return PlayerPrefs.GetInt(GAME_PERFORMANCE, 1);
	}

	/// <summary>
	/// Returns the new level.
	/// </summary>
	public static int SetToggleGamePerformance() {
		PlayerPrefs.SetInt(GAME_PERFORMANCE, GetGamePerformanceLevel() > 0 ? 0 : 1);
		return GetGamePerformanceLevel();
	}

	public static bool IsLeftDirectionInGameSkillButton() {
		return PlayerPrefs.GetInt(SKILL_BUTTON_LEFT, 0) > 0;
	}

	/// <summary>
	/// Returns whether the skill button is now on the left.
	/// </summary>
	public static bool SetToggleInGameSkillButtonDirection() {
		PlayerPrefs.SetInt(SKILL_BUTTON_LEFT, IsLeftDirectionInGameSkillButton() ? 0 : 1);
		return IsLeftDirectionInGameSkillButton();
	}

	public static bool IsFixedResolutionRate() {
		return PlayerPrefs.GetInt(FIXED_RESOLUTION, 0) > 0;
	}

	public static void SetFixedResolutionRate(bool isFixed_p) {
		PlayerPrefs.SetInt(FIXED_RESOLUTION, isFixed_p ? 1 : 0);
	}

	public static int GetChampionshipWarpStage() {
		return PlayerPrefs.GetInt(CHAMPIONSHIP_WARP_STAGE, 0);
	}

	public static void SetChampionshipWarpStage(int stage_p) {
		PlayerPrefs.SetInt(CHAMPIONSHIP_WARP_STAGE, stage_p);
	}

	/// <summary>
	/// Whether the event or notice with this id has been read.
	/// </summary>
	public static bool GetCheckEventNotice(string id_p) {
		return PlayerPrefs.GetInt(CHECK_EVENT_NOTICE + id_p, 0) > 0;
	}

	public static void SetCheckEventNotice(string id_p) {
		PlayerPrefs.SetInt(CHECK_EVENT_NOTICE + id_p, 1);
	}
}
