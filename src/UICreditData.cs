/*
 * Stores one credits entry: a type and spacing parsed with Util.ParseInt and Util.ParseFloat, and
 * the text kept as given.
 */
using UnityEngine;

public class UICreditData
{
	#region FIELDS
	int _type;
	string _text;
	float _spacing;
	#endregion


	#region CONSTRUCTORS
	public UICreditData(string TYPE_p, string TEXT_p, string SPACING_p)
	{
		_type = Util.ParseInt(TYPE_p);
		_text = TEXT_p;
		_spacing = Util.ParseFloat(SPACING_p);
	}
	#endregion


	#region PROPERTIES
	public int type { get { return _type; } }

	public string text { get { return _text; } }

	public float spacing { get { return _spacing; } }
	#endregion

}
