/*
 * Holds one story stage row read as strings, converting the shoe count, rank cut lines and
 * comma-separated tile list to integers and reducing the reward to a single name. Title,
 * description and boss name are kept as text keys and resolved through TextDataManager each time
 * their property is read, so they follow whatever GetText returns at that moment. The stage id
 * also yields a short chapter-number label and a stage number.
 */
using UnityEngine;
using System;

//-----------------------------------------------------------------------------
// P_LocalData 관련
//-----------------------------------------------------------------------------
public class StoryData
{
	#region FIELDS
	private string _id;
	private string _region;
	private string _stageType;	
	private string _stageTitle;
	private string _stageDesc;
	private string _introscriptID;
	private string _startscriptID;
	private string _endscriptID;
	private string _bg;
	private string _startMap;
	private string _mapGroup; 
	private string _finishMap; 
	private string _reStartMap; 
	private string _reMapGroup;
	private string _reFinishMap;
	private int _useShoe;	
	private string _character;	
	private string _ride;	
	private string _pet;	
	private string _capsule;	
	private int _cutLineC;
	private int _cutLineB;
	private int _cutLineA;
	private int _cutLineS;
	private int[] _tiles;
	private string _reward;
	#endregion


	#region CONSTRUCTORS
	/// <summary>
	/// All 26 arguments are positional strings, so a swapped column is stored without any error;
	/// TILE_p is split with no null check, so it must not be null.
	/// </summary>
	public StoryData(string STAGE_ID_p, string REGION_p, string STAGE_TYPE_p, string S_TEXTTITLE_p, string S_TEXTSCRIPT_p, string INTROSCRIPT_ID_p, string STARTSCRIPT_ID_p, string ENDSCRIPT_ID_p, string BACKGROUND_p, string TILE_p, string STARTMAP_p, string MAPGROUP_p, string FINISHMAP_p, string RE_STARTMAP_p, string RE_MAPGROUP_p, string RE_FINISHMAP_p, string USESHOE_p, string CHAR_p, string RIDE_p, string PET_p, string CAPSULE_p, string RANKC_p, string RANKB_p, string RANKA_p, string RANKS_p, string REWARD_p)
	{
		_id = STAGE_ID_p;
		_region = REGION_p;
		_stageType = STAGE_TYPE_p;
		_stageTitle = S_TEXTTITLE_p;
		_stageDesc = S_TEXTSCRIPT_p;
		_introscriptID = INTROSCRIPT_ID_p;
		_startscriptID = STARTSCRIPT_ID_p;
		_endscriptID = ENDSCRIPT_ID_p;
		_bg = BACKGROUND_p;
		_startMap = STARTMAP_p;
		_mapGroup = MAPGROUP_p;
		_finishMap = FINISHMAP_p;
		_reStartMap = RE_STARTMAP_p;
		_reMapGroup = RE_MAPGROUP_p;
		_reFinishMap = RE_FINISHMAP_p;
		_useShoe = Util.ParseInt(USESHOE_p);
		_character = CHAR_p;
		_ride = RIDE_p;
		_pet = PET_p;
		_capsule = CAPSULE_p;
		_cutLineC = Util.ParseInt(RANKC_p);
		_cutLineB = Util.ParseInt(RANKB_p);
		_cutLineA = Util.ParseInt(RANKA_p);
		_cutLineS = Util.ParseInt(RANKS_p);
		// Each comma-separated piece becomes one int in order, e.g. "3,0,7" gives {3, 0, 7}; an
		// empty TILE_p still yields a one-element array.
		string[] tiles = TILE_p.Split(',');
		_tiles = new int[tiles.Length];
		for (int i=0; i<_tiles.Length; i++) {
			_tiles[i] = Util.ParseInt(tiles[i]);
		}
		// 보상명 = A_432432:1이런식으로 되어있어서 파싱해서 최종적으로 A_432432_C1으로 만들어줌
		if (!string.IsNullOrEmpty(REWARD_p))
		{
			// Only the part before the first colon is kept, so the count after it is dropped; when
			// REWARD_p is null or empty, _reward stays null.
			_reward = REWARD_p.Split (':')[0]+"_C1";
		}
	}
	#endregion


	#region PROPERTIES
	public string id { get { return _id; } }
	public string region { get { return _region; } }
	public string introscriptID { get { return _introscriptID; } }
	public string startscriptID { get { return _startscriptID; } }
	public string endscriptID { get { return _endscriptID; } }
	public string bg { get { return _bg; } }
	/// <summary>
	/// Returns the stored array itself, so writes by a caller change this stage's tiles.
	/// </summary>
	public int[] tiles { get { return _tiles; } }
	public string startMap { get { return _startMap; } }
	public string mapGroup { get { return _mapGroup; } } 
	public string finishMap { get { return _finishMap; } } 
	public string reStartMap { get { return _reStartMap; } } 
	public string reMapGroup { get { return _reMapGroup; } }
	public string reFinishMap { get { return _reFinishMap; } }
	public int useShoe { get { return _useShoe; } }
	public string character { get { return _character; } }	
	public string ride { get { return _ride; } }	
	public string pet { get { return _pet; } }	
	public string capsule { get { return _capsule; } }	
	public int cutLineC { get { return _cutLineC; } }	
	public int cutLineB { get { return _cutLineB; } }	
	public int cutLineA { get { return _cutLineA; } }	
	public int cutLineS { get { return _cutLineS; } }
	public string reward { get { return _reward; } }
	/// <summary>
	/// Exact, case-sensitive match on the raw stage type; a BOSS_BONUS stage is not counted by
	/// isBoss.
	/// </summary>
	public bool isBoss { get { return _stageType.Equals("BOSS"); } }
	public bool isBonusBoss { get { return _stageType.Equals("BOSS_BONUS"); } }
	public string stageTitle { get { return TextDataManager.instance.GetText(_stageTitle); } }
	public string simpleStageTitle { get { 
		if(!string.IsNullOrEmpty(_id)) {
			// The first character's code minus 64 gives the chapter, so 'A' (65) is 1; the rest of
			// the id must be digits for int.Parse, e.g. id "B12" gives "2-12".
			return string.Format("{0}-{1}", (int)_id.ToCharArray(0, 1)[0] - 64, int.Parse(_id.Substring(1, _id.Length - 1))); 
		} else {
			return "0-0";
		}
	} }
	public int simpleStageNumber { get {
		if(!string.IsNullOrEmpty(_id)) {
			// Same digit part as simpleStageTitle without the letter, so "B12" gives 12.
			return int.Parse(_id.Substring(1, _id.Length - 1));			
		}
		return 0;		
	} }

	public string stageDesc { 
		get { 
				return TextDataManager.instance.GetText(_stageDesc);
		} 
	}
	/// <summary>
	/// The region is appended to a fixed key, e.g. region "3" looks up TEXT_STORY_BOSS_NAME_3.
	/// </summary>
	public string bossName{ get { return TextDataManager.instance.GetText(string.Format("TEXT_STORY_BOSS_NAME_{0}", _region)); } }
	#endregion
}
