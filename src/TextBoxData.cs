//-----------------------------------------------------------------------------
// P_LocalData 관련
//-----------------------------------------------------------------------------
public class TextBoxData
{
	#region FIELDS
	/// <summary>
	/// Every column of a text-box row is kept as the raw string, with no parsing or validation;
	/// numeric-looking values such as delays, speeds and coordinates must be converted by whoever
	/// reads them.
	/// </summary>
	private string _id;
	private string _sequence;
	private string _target;
	/// <summary>
	/// Start delay, text speed and end delay stay as strings here, so an empty or malformed value
	/// is only noticed where a reader parses it.
	/// </summary>
	private string _startdelay;
	private string _textid;
	private string _textspeed;
	private string _enddelay;
	private string _npcx;
	private string _npcy;
	private string _npcspeed;
	private string _movetype;
	private string _npcdir;
	private string _npcani;
	private string _charani;
	private string _chardir;
	private string _emoticonani;
	private string _emoticonanitype;
	private string _emoticonx;
	private string _emoticony;
	private string _emoticonscl;
	#endregion


	#region CONSTRUCTORS
	/// <summary>
	/// Twenty positional strings are copied field by field in parameter order, so the argument
	/// order must match the source columns exactly or values land in the wrong fields without any
	/// error.
	/// </summary>
	public TextBoxData(string ID_p, string SEQUENCE_p, string TARGET_p, string STARTDELAY_p, string TEXTID_p, string TEXTSPEED_p, string ENDDELAY_p, string NPCX_p, string NPCY_p, string NPCSPEED_p, string MOVETYPE_p, string NPCDIR_p, string NPCANI_p, string CHARANI_p, string CHARDIR_p, string EMOTICONANI_p, string EMOTICONANITYPE_p, string EMOTICONX_p, string EMOTICONY_p, string EMOTICONSCL_p)
	{
		_id = ID_p;
		_sequence = SEQUENCE_p;
		_target = TARGET_p;
		_startdelay = STARTDELAY_p;
		_textid = TEXTID_p;
		_textspeed = TEXTSPEED_p;
		_enddelay = ENDDELAY_p;
		_npcx = NPCX_p;
		_npcy = NPCY_p;
		_npcspeed = NPCSPEED_p;
		_movetype = MOVETYPE_p;
		_npcdir = NPCDIR_p;
		_npcani = NPCANI_p;
		_charani = CHARANI_p;
		_chardir = CHARDIR_p;
		_emoticonani = EMOTICONANI_p;
		_emoticonanitype = EMOTICONANITYPE_p;
		_emoticonx = EMOTICONX_p;
		_emoticony = EMOTICONY_p;
		_emoticonscl = EMOTICONSCL_p;
	}
	#endregion


	#region PROPERTIES
	/// <summary>
	/// Getters return the stored strings unchanged; most use camel case over lowercase fields, but
	/// the emoticon getters keep the lowercase field spelling.
	/// </summary>
	public string id { get { return _id; } }
	public string sequence { get { return _sequence; } }
	public string target { get { return _target; } }
	public string startDelay { get { return _startdelay; } }
	public string textId { get { return _textid; } }
	public string textSpeed { get { return _textspeed; } }
	public string endDelay { get { return _enddelay; } }
	public string npcX { get { return _npcx; } }
	public string npcY { get { return _npcy; } }
	public string npcSpeed { get { return _npcspeed; } }
	public string moveType { get { return _movetype; } }
	public string npcDir { get { return _npcdir; } }
	public string npcAni { get { return _npcani; } }
	public string charAni { get { return _charani; } }
	public string charDir { get { return _chardir; } }
	public string emoticonani { get { return _emoticonani; } }
	public string emoticonanitype { get { return _emoticonanitype; } }
	public string emoticonx { get { return _emoticonx; } }
	public string emoticony { get { return _emoticony; } }
	public string emoticonscl { get { return _emoticonscl; } }
	#endregion
}
