/*
 * Keeps parsed position and scale values for three UI placements of a card and returns them as
 * Unity vectors chosen by a type string: CARD, POPUP_UNLOCK or SELECT_BOX.
 */
using UnityEngine;

public class UICardTransData
{
	#region FIELDS
	string _id;
	float _cardPosX;
	float _cardPosY;
	float _cardScale;
	float _unlockPosX;
	float _unlockPosY;
	float _unlockScale;
	float _selectBoxPosX;
	float _selectBoxPosY;
	float _selectBoxScale;
	#endregion


	#region CONSTRUCTORS
	/// <summary>
	/// All nine numeric columns go through Util.ParseFloat; the id stays a string.
	/// </summary>
	public UICardTransData(string ID_p, string CARD_X_p, string CARD_Y_p, string CARD_SCALE_p, string UNLOCK_X_p, string UNLOCK_Y_p, string UNLOCK_SCALE_p, string SELECT_BOX_X_p, string SELECT_BOX_Y_p, string SELECT_BOX_SCALE_p)
	{
		_id = ID_p;
		_cardPosX = Util.ParseFloat(CARD_X_p);
		_cardPosY = Util.ParseFloat(CARD_Y_p);
		_cardScale = Util.ParseFloat(CARD_SCALE_p);
		_unlockPosX = Util.ParseFloat(UNLOCK_X_p);
		_unlockPosY = Util.ParseFloat(UNLOCK_Y_p);
		_unlockScale = Util.ParseFloat(UNLOCK_SCALE_p);
		_selectBoxPosX = Util.ParseFloat(SELECT_BOX_X_p);
		_selectBoxPosY = Util.ParseFloat(SELECT_BOX_Y_p);
		_selectBoxScale = Util.ParseFloat(SELECT_BOX_SCALE_p);
	}
	#endregion


	#region PROPERTIES
	public string id { get { return _id; } }

	#endregion

	/// <summary>
	/// Positions always have z = 0; an unknown type gives Vector3.zero.
	/// </summary>
	public Vector3 GetPosition(string type_p){
		switch (type_p) {
		case "CARD":
			return new Vector3 (_cardPosX, _cardPosY, 0);
		case "POPUP_UNLOCK":
			return new Vector3 (_unlockPosX, _unlockPosY, 0);
		case "SELECT_BOX":
			return new Vector3 (_selectBoxPosX, _selectBoxPosY, 0);
		default:
			break;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Scale is uniform on all three axes, e.g. 1.5 gives (1.5, 1.5, 1.5); an unknown type gives
	/// Vector3.one, leaving size unchanged.
	/// </summary>
	public Vector3 GetScale(string type_p){
		switch (type_p) {
		case "CARD":
			return Vector3.one * _cardScale;
		case "POPUP_UNLOCK":
			return Vector3.one * _unlockScale;
		case "SELECT_BOX":
			return Vector3.one * _selectBoxScale;
		default:
			break;
		}
		return Vector3.one;
	}
}
