/*
 * Turns one row of a dialogue script into a typed step: the type letter becomes an enum value, and
 * the CHARS cell is split line by line into TextCharInfo entries, each built from '#'-separated
 * fields. Lookups by character id then tie the step's textchar to one of those entries, giving its
 * position and animation. Every other column is kept as the raw string.
 */
using System;
using System.Collections.Generic;

//-----------------------------------------------------------------------------
// P_LocalData 관련
//-----------------------------------------------------------------------------
public class TextScriptData
{
	#region FIELDS
	public enum Type
	{
		A,
		B,
		C,
		D,
		E
	}
	String _id;
	String _sequence;
	Type _type;
	List<TextCharInfo> _chars;
	String _startaction;
	String _endaction;
	String _delay;
	String _textchar;
	String _text;
	String _endsequence;
	String _textspeed;
	String _auto;
	String _emoticonani;
	String _emoticonanitype;
	String _emoticonx;
	String _emoticony;
	String _emoticonscl;
	String _sound;
	String _etc;
	#endregion


	#region CONSTRUCTORS
	public TextScriptData (String ID_p, String SEQUENCE_p, String TYPE_p, String CHARS_p, String STARTACTION_p, String ENDACTION_p, String DELAY_p, String TEXTCHAR_p, String TEXT_p, String ENDSEQUENCE_p, String TEXTSPEED_p, String AUTO_p, String EMOTICONANI_p, String EMOTICONANITYPE_p, String EMOTICONX_p, String EMOTICONY_p, String EMOTICONSCL_p, String SOUND_p, String ETC_p)
	{
		_id = ID_p;
		_sequence = SEQUENCE_p;
		switch (TYPE_p) {
		case "A":
			_type = Type.A;
			break;
		case "B":
			_type = Type.B;
			break;
		case "C":
			_type = Type.C;
			break;
		case "D":
			_type = Type.D;
			break;
		case "E":
			_type = Type.E;
			break;
		// Any other value, including null or a lowercase letter, falls back to Type.B rather than
		// failing.
		default :
			_type = Type.B;
			break;
		}
		_startaction = STARTACTION_p;
		_endaction = ENDACTION_p;
		_delay = DELAY_p;
		_textchar = TEXTCHAR_p;
		_text = TEXT_p;
		_endsequence = ENDSEQUENCE_p;
		_textspeed = TEXTSPEED_p;
		_auto = AUTO_p;
		_emoticonani = EMOTICONANI_p;
		_emoticonanitype = EMOTICONANITYPE_p;
		_emoticonx = EMOTICONX_p;
		_emoticony = EMOTICONY_p;
		_emoticonscl = EMOTICONSCL_p;
		_sound = SOUND_p;
		_etc = ETC_p;

		_chars = new List<TextCharInfo> ();
		// Windows line endings are folded to \n first so no stray \r stays on the last field of a
		// line; e.g. "hero#idle#L\r\nnpc#talk#R" gives two entries with index 0 and 1.
		string [] charinfos = CHARS_p.Replace ("\r\n","\n").Split ('\n');
		for (int i=0; i<charinfos.Length; i++) {
			// Each line, including an empty one from a blank cell or a trailing newline, must hold
			// at least three '#'-separated parts or the array access in TextCharInfo throws.
			_chars.Add (new TextCharInfo (i, charinfos [i].Split ('#')));
		}
	}
		
	#endregion

	/// <summary>
	/// Linear search by id using string equality; with duplicate ids the first line wins, and an
	/// unknown id returns null.
	/// </summary>
	public TextCharInfo GetCharInfo (string id_p)
	{
		for (int i=0; i<_chars.Count; i++) {
			if (_chars [i].id == id_p) {
				return _chars [i];
			}
		}
		return null;
	}

	public int GetCharCount()
	{
		if (_chars != null) {
			return _chars.Count;
		} else {
			return 0;
		}
	}
	/// <summary>
	/// Requires textchar to match an id in CHARS, because a null from GetCharInfo is dereferenced
	/// directly here and in GetTextCharAni.
	/// </summary>
	public int GetTextCharIndex ()
	{
		return GetCharInfo (_textchar).index;
	}

	public String GetTextCharAni ()
	{
		return GetCharInfo (_textchar).ani;
	}

	#region PROPERTIES
	public String id { get { return _id; } }

	public String sequence { get { return _sequence; } }

	public Type type { get { return _type; } }

	public String startAction { get { return _startaction; } }

	public String endAction { get { return _endaction; } }

	public String delay { get { return _delay; } }

	public String textChar { get { return _textchar; } }

	public String text { get { return _text; } }

	public String endSequence { get { return _endsequence; } }

	public String textSpeed { get { return _textspeed; } }

	public String auto { get { return _auto; } }

	public String emoticonani { get { return _emoticonani; } }

	public String emoticonanitype { get { return _emoticonanitype; } }

	public String emoticonx { get { return _emoticonx; } }

	public String emoticony { get { return _emoticony; } }

	public String emoticonscl { get { return _emoticonscl; } }

	public String sound { get { return _sound; } }

	public String etc { get { return _etc; } }

	public List<TextCharInfo> chars { get { return _chars; } }
	#endregion
}

public class TextCharInfo
{
	#region FIELDS
	int _index;
	String _id;
	String _ani;
	String _dir;
	#endregion

	#region CONSTRUCTORS
	/// <summary>
	/// index comes from the line's position in CHARS, not from the data; only the first three parts
	/// are read and any extra parts are ignored.
	/// </summary>
	public TextCharInfo (int index_p, String [] info_p)
	{
		_index = index_p;
		_id = info_p [0];
		_ani = info_p [1];
		_dir = info_p [2];
	}
	#endregion

	#region PROPERTIES
	public int index{ get { return _index; } }

	public String id { get { return _id; } }

	public String ani { get { return _ani; } }

	public String dir { get { return _dir; } }
	#endregion
}
