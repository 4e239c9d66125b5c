/// <summary>
/// A participant of a multiplayer game, from the room's player as the game starts; the socket
/// messages update its state, points, distance and placing (grade, 0 = first).
/// </summary>
public class ChampionshipPartyPlayerData
{
	string _playerId;
	string _nickName;
	string _guildName;
	string _photoUrl;
	long _level;
	bool _isHost;
	string _character;
	PLAYER_STATE _state;
	int _point;
	int _distanceMeter;
	float _playTime;
	int _grade;

	/// <summary>
	/// Copies who the player is and the chosen character from the ready-room data. isLeader becomes
	/// isHost. Every player starts in PLAY, with points, distance, play time and grade at zero
	/// until the socket messages change them.
	/// </summary>
	public ChampionshipPartyPlayerData(ChampionshipPartyReadyPlayerData data_p)
	{
		_playerId = data_p.playerId;
		_nickName = data_p.nickName;
		_guildName = data_p.guildName;
		_photoUrl = data_p.photoUrl;
		_level = data_p.level;
		_isHost = data_p.isLeader;
		// playSetting must not be null here, or the constructor throws.
		_character = data_p.playSetting.character;
		_state = PLAYER_STATE.PLAY;
	}

	public string playerId { get { return _playerId; } }
	public string nickName { get { return _nickName; } }
	public string guildName { get { return _guildName; } }
	public string photoUrl { get { return _photoUrl; } }
	public long level { get { return _level; } }
	public bool isHost { get { return _isHost; } }
	public string character { get { return _character; } }
	public PLAYER_STATE state { get { return _state; } }
	public int point { get { return _point; } }
	public int distanceMeter { get { return _distanceMeter; } }
	public float playTime { get { return _playTime; } }
	public int grade { get { return _grade; } }

	public void SetState(PLAYER_STATE state_p)
	{
		_state = state_p;
	}

	/// <summary>
	/// Sets the state and the play time together, so the time always matches the state it was
	/// recorded with.
	/// </summary>
	public void SetState(PLAYER_STATE state_p, float playTime_p)
	{
		_state = state_p;
		_playTime = playTime_p;
	}

	/// <summary>
	/// Points add up over the run. A negative value lowers the total.
	/// </summary>
	public void AddPoint(int point_p)
	{
		_point += point_p;
	}

	/// <summary>
	/// Overwrites both values, so calling it again replaces the earlier result rather than adding
	/// to it.
	/// </summary>
	public void SetResult(int grade_p, int distanceMeter_p)
	{
		_grade = grade_p;
		_distanceMeter = distanceMeter_p;
	}
}
