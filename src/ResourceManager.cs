using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Loads prefabs, text tables, textures and other assets by name. Asset-bundle content is read
/// from the same Resources folder as the built-in assets.
/// </summary>
public class ResourceManager : MonoBehaviour
{
	private static ResourceManager _instance;

	public static ResourceManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ResourceManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ResourceManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Makes a new instance of the prefab at path in the scene and returns its component.
	/// </summary>
	public T LoadResource<T>(string path_p) where T : Component
	{
		T prefab = Resources.Load<T>(path_p);
		if (prefab == null)
		{
			Debug.LogError("LoadResource fail : " + path_p);
			return null;
		}
		T result = Instantiate(prefab);
		result.name = prefab.name;
		return result;
	}

	/// <summary>
	/// A prefab or asset kept in a downloaded bundle; unload_p frees the bundle after loading. A
	/// component comes as a new instance in the scene, named as its prefab.
	/// </summary>
	public T GetAssetResource<T>(string name_p, bool unload_p) where T : Object
	{
		T asset = Resources.Load<T>(name_p);
		if (asset is Component)
		{
			T result = Instantiate(asset);
			result.name = asset.name;
			return result;
		}
		return asset;
	}

	/// <summary>
	/// A Spine character, monster or effect by its code, from Character/.
	/// </summary>
	public CharacterAnimation GetCharacterAnimation(string code_p, bool unload_p = true)
	{
		return GetAssetResource<CharacterAnimation>("Character/" + code_p, unload_p);
	}

	/// <summary>
	/// A stage background by its code (the map's theme), from Background/.
	/// </summary>
	public GameBackground GetGameBackground(string code_p, bool unload_p = true)
	{
		return GetAssetResource<GameBackground>("Background/" + code_p, unload_p);
	}

	/// <summary>
	/// A stage's maps from GameMap/&lt;name&gt;.json: a list of {"option", "land", "element"}, one for
	/// each map in their order.
	/// </summary>
	public GameMapData GetGameMapData(string mapName_p)
	{
		GameMapData mapData = new GameMapData();
		foreach (Dictionary<string, string> map in JsonReader.Deserialize<List<Dictionary<string, string>>>(LoadResourceTextAsset("GameMap/" + mapName_p).text))
		{
			mapData.AddMap(map["option"], map["land"], map["element"]);
		}
		return mapData;
	}

	public TextAsset LoadResourceTextAsset(string name_p)
	{
		return Resources.Load<TextAsset>(name_p);
	}

	public TextAsset LoadAssetText(string name_p, bool unload_p)
	{
		return GetAssetResource<TextAsset>(name_p, unload_p);
	}

	public Texture LoadResourceTexture(string name_p)
	{
		return Resources.Load<Texture>(name_p);
	}

	public void UnloadClearSceneAllAssets()
	{
		Resources.UnloadUnusedAssets();
	}

	private Dictionary<string, UICardTransData> cardTransDatas;

	/// <summary>
	/// Where a code's model stands in each picture (data_card_trans: the card, unlock and select-box
	/// x, y and scale); null for a code not in the table.
	/// </summary>
	public UICardTransData GetUICardTransData(string id_p)
	{
		if (cardTransDatas == null)
		{
			cardTransDatas = new Dictionary<string, UICardTransData>();
			TextAsset table = LoadResourceTextAsset("data_card_trans");
			if (table != null)
			{
				foreach (KeyValuePair<string, string[]> row in JsonReader.Deserialize<Dictionary<string, string[]>>(table.text))
				{
					string[] v = row.Value;
					cardTransDatas[row.Key] = new UICardTransData(row.Key, v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8]);
				}
			}
		}
		UICardTransData data;
		cardTransDatas.TryGetValue(id_p, out data);
		return data;
	}

	/// <summary>
	/// The asset catalogue (Resources/AssetVersion.json): the bundles and the sound packs each part
	/// of the game loads. Empty until the boot reads it after the sign-in.
	/// </summary>
	public AssetVersion assetVersion = new AssetVersion();

	public void LoadAssetVersion()
	{
		TextAsset text = LoadResourceTextAsset("AssetVersion");
		if (text != null)
		{
			assetVersion = JsonReader.Deserialize<AssetVersion>(text.text);
		}
	}

	/// <summary>
	/// Plays a movie of StreamingAssets full screen; isSkippable_p lets a touch stop it.
	/// </summary>
	public void PlayStreamingAssetMovie(string name_p, bool isSkippable_p)
	{
		Handheld.PlayFullScreenMovie(name_p, Color.black, isSkippable_p ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden);
	}

	/// <summary>
	/// Resources/ChampionshipData.json: the warp stages, the league cut-line scores (ascending), the
	/// party bonus ranks (ascending) and the term rewards. A league reward is for a LEAGUE and the
	/// places down to RANK; a friend reward for the places down to RANK among at least FRIENDS
	/// friends. Both lists go by RANK ascending, the friend list by FRIENDS descending first.
	/// </summary>
	private class ChampionshipTable
	{
		public List<ChampionshipData> stages = new List<ChampionshipData>();
		public List<float> cutLineScores = new List<float>();
		public List<ChampionshipPartyBonusRank> partyBonusRanks = new List<ChampionshipPartyBonusRank>();
		public List<Dictionary<string, int>> leagueRewards = new List<Dictionary<string, int>>();
		public List<Dictionary<string, int>> friendRewards = new List<Dictionary<string, int>>();
	}

	private ChampionshipTable championshipTable;

	private ChampionshipTable GetChampionshipTable()
	{
		if (championshipTable == null)
		{
			TextAsset text = LoadResourceTextAsset("ChampionshipData");
			championshipTable = text != null ? JsonReader.Deserialize<ChampionshipTable>(text.text) : new ChampionshipTable();
		}
		return championshipTable;
	}

	public List<ChampionshipData> GetChampionshipDataList()
	{
		return GetChampionshipTable().stages;
	}

	public List<float> GetChampionshipCutLineScores()
	{
		return GetChampionshipTable().cutLineScores;
	}

	public List<ChampionshipPartyBonusRank> GetChampionshipPartyBonusRanks()
	{
		return GetChampionshipTable().partyBonusRanks;
	}

	/// <summary>
	/// The term reward of rewardType_p (RUBY, EXP ...) for place ranking_p (from 1) in league_p; 0 when none.
	/// </summary>
	public int GetChampionshipLeagueReward(int league_p, string rewardType_p, int ranking_p)
	{
		Dictionary<string, int> reward = GetChampionshipTable().leagueRewards.Find(x => x["LEAGUE"] == league_p && ranking_p >= 1 && ranking_p <= x["RANK"]);
		return GetRewardCount(reward, rewardType_p);
	}

	/// <summary>
	/// The term reward of rewardType_p (GOLD ...) for place ranking_p (from 1) among friendCount_p friends; 0 when none.
	/// </summary>
	public int GetChampionshipFriendReward(int friendCount_p, string rewardType_p, int ranking_p)
	{
		Dictionary<string, int> reward = GetChampionshipTable().friendRewards.Find(x => friendCount_p >= x["FRIENDS"] && ranking_p >= 1 && ranking_p <= x["RANK"]);
		return GetRewardCount(reward, rewardType_p);
	}

	private static int GetRewardCount(Dictionary<string, int> reward_p, string rewardType_p)
	{
		int count;
		return reward_p != null && reward_p.TryGetValue(rewardType_p, out count) ? count : 0;
	}

	/// <summary>
	/// unloadBundles_p also drops the loaded bundles; assets here come from Resources, with no
	/// bundles kept, so both forms free the unused assets.
	/// </summary>
	public void UnloadClearSceneAllAssets(bool unloadBundles_p)
	{
		UnloadClearSceneAllAssets();
	}

	/// <summary>
	/// A full-screen picture of the loading screens and shop banners, from LoadingImage/.
	/// </summary>
	public Texture GetLoadingImage(string name_p, bool unload_p = true)
	{
		return GetAssetResource<Texture>("LoadingImage/" + name_p, unload_p);
	}

	private Dictionary<string, string[]> loadingTips;

	/// <summary>
	/// A text id picked at random among the tips for this loading (data_loading_tip: keyed
	/// "modeId_key") and the tips for every loading ("COMMON"); null when there are none.
	/// </summary>
	public string GetRandomLoadingTip(int modeId_p, string key_p)
	{
		if (loadingTips == null)
		{
			TextAsset table = LoadResourceTextAsset("data_loading_tip");
			loadingTips = table != null ? JsonReader.Deserialize<Dictionary<string, string[]>>(table.text) : new Dictionary<string, string[]>();
		}

		List<string> tips = new List<string>();
		string[] found;
		if (loadingTips.TryGetValue(modeId_p + "_" + key_p, out found)) tips.AddRange(found);
		if (loadingTips.TryGetValue("COMMON", out found)) tips.AddRange(found);

		return tips.Count > 0 ? tips[Random.Range(0, tips.Count)] : null;
	}

	private Dictionary<string, StoryData> storyDatas;
	private ILookup<string, TextScriptData> textScriptDatas;
	private ILookup<string, TextBoxData> textBoxDatas;

	/// <summary>
	/// A data table: a JSON list of rows, the first naming the columns, each other one the
	/// constructor's arguments of T in order.
	/// </summary>
	private List<T> LoadTable<T>(string name_p)
	{
		TextAsset text = LoadResourceTextAsset(name_p);
		return text == null ? new List<T>() : JsonReader.Deserialize<List<string[]>>(text.text).Skip(1).Select(row => (T)System.Activator.CreateInstance(typeof(T), row)).ToList();
	}

	/// <summary>
	/// A story stage of data_story; null when there is none.
	/// </summary>
	public StoryData GetStoryData(string stageId_p)
	{
		if (storyDatas == null)
		{
			storyDatas = LoadTable<StoryData>("data_story").ToDictionary(x => x.id);
		}
		StoryData data;
		storyDatas.TryGetValue(stageId_p, out data);
		return data;
	}

	/// <summary>
	/// The lines of a dialogue script (data_text_script), in order; empty when there is none.
	/// </summary>
	public List<TextScriptData> GetTextScriptDatas(string id_p)
	{
		if (textScriptDatas == null)
		{
			textScriptDatas = LoadTable<TextScriptData>("data_text_script").ToLookup(x => x.id);
		}
		return textScriptDatas[id_p].ToList();
	}

	/// <summary>
	/// The steps of a speech bubble sequence (data_text_box), in order; empty when there is none.
	/// </summary>
	public List<TextBoxData> GetTextBoxDatas(string id_p)
	{
		if (textBoxDatas == null)
		{
			textBoxDatas = LoadTable<TextBoxData>("data_text_box").ToLookup(x => x.id);
		}
		return textBoxDatas[id_p].ToList();
	}
}
