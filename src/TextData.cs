//-----------------------------------------------------------------------------
// P_LocalData 관련
//-----------------------------------------------------------------------------
public class TextData
{
	#region FIELDS
	private string _id;
	private string _kor;
	private string _eng;
	private string _jpn;
	#endregion


	#region CONSTRUCTORS
	/// <summary>
	/// Stores one text id with its kor, eng and jpn columns verbatim; nothing here selects a
	/// language, so picking the column is left to the caller.
	/// </summary>
	public TextData(string ID_p, string KOR_p, string ENG_p, string JPN_p)
	{
		_id = ID_p;
		_kor = KOR_p;
		_eng = ENG_p;
		_jpn = JPN_p;
	}
	#endregion


	#region PROPERTIES
	public string id { get { return _id; } }
	public string kor { get { return _kor; } }
	public string eng { get { return _eng; } }
	public string jpn { get { return _jpn; } }
	#endregion
}
