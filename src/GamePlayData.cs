/*
 * Static staging area for the next game session: play mode, map, equipped codes, story,
 * championship and boss settings, and the multiplayer party. SetGamePlayDatas clears shared state
 * through ResetAllDatas before filling the core fields. SetMultiGamePlayDatas must therefore come
 * after it, because the reset also empties the party. The party lives in a three-slot code array
 * plus a code-to-slot dictionary, and only the dictionary decides party size and whether play
 * counts as multiplayer.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class GamePlayData
{
	public static string readyPlayMode;

	public static GameMapData readyMapData;

	/// <summary>
	/// Empty strings mark unused party slots.
	/// </summary>
	public static string[] readyMultiPlayerCodes = new string[3]
	{
		string.Empty,
		string.Empty,
		string.Empty
	};

	/// <summary>
	/// Maps each distinct party code to its slot, 0 to 2.
	/// </summary>
	public static Dictionary<string, int> readyMultiPlayerCodeIndexes = new Dictionary<string, int>();

	public static ObscuredString readyCharCode;

	public static ObscuredString readyRideCode;

	public static ObscuredString readyPetCode;

	public static ObscuredString readyCapsuleCode;

	public static string readyStoryMapCode;

	public static ObscuredInt readyStoryMapTileCode;

	public static ObscuredBool readyStoryMapRetry;

	public static ObscuredString readyStageId;

	public static ObscuredInt readyChampionShipLevel;

	public static ObscuredFloat readyChampionShipScoreBonus;

	public static ObscuredFloat readyChampionShipGoldBonus;

	public static List<ChampionshipBgData> readyChampionShipBgs = new List<ChampionshipBgData>();

	public static List<float> readyChampionShipDots = new List<float>();

	public static List<float> readyChampionShipDamageRates = new List<float>();

	public static List<float> readyChampionShipSpeeds = new List<float>();

	public static List<string> readyChampionShipLastMaps = new List<string>();

	public static ObscuredFloat readyAccountScoreBonus;

	public static ObscuredFloat readyGuildScoreBonus;

	public static ObscuredFloat readyBattleZoomValue;

	public static string readyBattleRandomKey;

	public static string readyBattleText;

	public static ObscuredInt readyStoryBossLevel;

	public static ObscuredLong readyStoryBossHp;

	public static ObscuredLong readyStoryBossDamagedHp;

	public static ObscuredBool isEndSuccessed;

	public static ObscuredString readyRandomKey;

	public static ObscuredBool isNormalPlay = true;

	public static List<GameCutLineData> readyCutLineDatas = new List<GameCutLineData>();

	public static void SetGamePlayDatas(string readyPlayMode_p, GameMapData readyMapData_p, string charCode_p, string rideCode_p = "", string petCode_p = "", string capsuleCode_p = "", string storyMapCode_p = null, bool storyMapRetry_p = false, int storyMapTileCode_p = 0)
	{
		ResetAllDatas();
		readyPlayMode = readyPlayMode_p;
		readyMapData = readyMapData_p;
		readyCharCode = charCode_p;
		readyRideCode = rideCode_p;
		readyPetCode = petCode_p;
		readyCapsuleCode = capsuleCode_p;
		readyStoryMapCode = storyMapCode_p;
		readyStoryMapRetry = storyMapRetry_p;
		readyStoryMapTileCode = storyMapTileCode_p;
	}

	public static void SetMultiGamePlayDatas(string friendCode1_p, string friendCode2_p = "", string friendCode3_p = "")
	{
		readyMultiPlayerCodes[0] = friendCode1_p;
		readyMultiPlayerCodes[1] = friendCode2_p;
		readyMultiPlayerCodes[2] = friendCode3_p;
		readyMultiPlayerCodeIndexes.Clear();
		// The first code is added without an empty check, so even an empty first code makes a
		// party of one and makes IsMultiPlay true.
		if (!readyMultiPlayerCodeIndexes.ContainsKey(friendCode1_p))
		{
			readyMultiPlayerCodeIndexes.Add(friendCode1_p, 0);
		}
		// Duplicates keep their earlier slot: codes A, A, B give A to 0 and B to 2, a count of 2.
		if (!string.IsNullOrEmpty(friendCode2_p) && !readyMultiPlayerCodeIndexes.ContainsKey(friendCode2_p))
		{
			readyMultiPlayerCodeIndexes.Add(friendCode2_p, 1);
		}
		if (!string.IsNullOrEmpty(friendCode3_p) && !readyMultiPlayerCodeIndexes.ContainsKey(friendCode3_p))
		{
			readyMultiPlayerCodeIndexes.Add(friendCode3_p, 2);
		}
	}

	public static int GetMultiPlayerPartyIndex(string playerId_p)
	{
		if (readyMultiPlayerCodeIndexes.ContainsKey(playerId_p))
		{
			// The party index is the slot plus one because 0 is the local user, so a code in slot
			// 1 returns 2.
			return readyMultiPlayerCodeIndexes[playerId_p] + 1;
		}
		if (playerId_p == WebServer.instance.userID)
		{
			return 0;
		}
		// Anyone who is neither in the party nor the local user gets -1.
		return -1;
	}

	public static string GetMultiPlayerPartyCode(int index_p)
	{
		// Takes the raw slot 0 to 2, not the shifted party index.
		return readyMultiPlayerCodes[index_p];
	}

	public static int GetMultiPlayerPartyCount()
	{
		return readyMultiPlayerCodeIndexes.Count;
	}

	public static void RemoveMultiPlayer(string playerId_p)
	{
		// Only the dictionary entry is removed; the array still holds the code, while the count
		// and IsMultiPlay reflect the removal.
		if (readyMultiPlayerCodeIndexes.ContainsKey(playerId_p))
		{
			readyMultiPlayerCodeIndexes.Remove(playerId_p);
		}
	}

	public static bool IsMultiPlay()
	{
		if (readyMultiPlayerCodeIndexes.Count == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Ride code, play mode, stage ID, championship, bonus, boss and cut-line fields are not
	/// cleared here and keep their values.
	/// </summary>
	public static void ResetAllDatas()
	{
		readyMapData = null;
		readyCharCode = null;
		readyPetCode = null;
		readyCapsuleCode = null;
		readyStoryMapCode = null;
		readyStoryMapRetry = false;
		isEndSuccessed = false;
		readyMultiPlayerCodes[0] = string.Empty;
		readyMultiPlayerCodes[1] = string.Empty;
		readyMultiPlayerCodes[2] = string.Empty;
		readyMultiPlayerCodeIndexes.Clear();
	}
}
