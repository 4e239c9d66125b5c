using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Names of texts, sprites and atlases built from game codes. Object codes start with their kind
/// (C character, R ride, P pet, K capsule); a costume code is its object code and "_C" plus a number.
/// </summary>
public static class UIUtil {

	// Currencies: "GOLD", "RUBY", "CRYSTAL", "SHOE", "EXP" ...

	public static string GetCurrencyText(string currencyType_p) {
		return TextDataManager.instance.GetText("TEXT_CURRENCY_" + currencyType_p);
	}

	public static string GetCurrencyIconSpriteName(string currencyType_p, bool isBig_p = false) {
		return string.Format(isBig_p ? "Icon_Currency_{0}_Big" : "Icon_Currency_{0}", currencyType_p);
	}

	/// <summary>
	/// The icon beside a real-money price, by its payment kind.
	/// </summary>
	public static string GetCashIconSpriteName(string cashType_p) {
		return "Icon_Cash_" + cashType_p;
	}

	// Championship leagues: 0 is not yet placed, then 1 upwards.

	public static string GetChampionshipLeagueText(int league_p) {
		return TextDataManager.instance.GetText("TEXT_CHAMPIONSHIP_LEAGUE_" + league_p);
	}

	public static string GetChampionshipLeagueIconSpriteName(int league_p) {
		return "Icon_League_" + league_p;
	}

	public static string GetObjectNameText(string objectId_p) {
		return TextDataManager.instance.GetText("TEXT_OBJECT_NAME_" + objectId_p);
	}

	public static string GetCostumeNameText(string costumeId_p) {
		return TextDataManager.instance.GetText("TEXT_COSTUME_NAME_" + costumeId_p);
	}

	/// <summary>
	/// An object's card shows its first costume.
	/// </summary>
	public static string GetCardPreviewID(string objectId_p) {
		return objectId_p + "_C1";
	}

	/// <summary>
	/// Face icons sit in one atlas per kind of object, picked by the code's first letter.
	/// </summary>
	public static UIAtlas GetFaceIconAtlas(string code_p) {
		return Resources.Load<UIAtlas>("Atlas/FaceIcon_" + code_p.Substring(0, 1));
	}

	public static string GetFaceIconSpriteName(string code_p) {
		return "Face_" + code_p;
	}

	public static string GetThemaIconSpriteName(string themaType_p) {
		return "Icon_Thema_" + themaType_p;
	}

	// Lists of rows

	/// <summary>
	/// Makes rows_p hold count_p rows or more, copying its first row beside it (named as it, with
	/// the row's index in brackets), stacks them downwards rowHeight_p apart and shows the first
	/// count_p of them. rows_p holds one row at least.
	/// </summary>
	public static void FillRows<T>(List<T> rows_p, int count_p, float rowHeight_p) where T : Component {
		while (rows_p.Count < count_p) {
			T row = Object.Instantiate(rows_p[0], rows_p[0].transform.parent);
			row.name = rows_p[0].name.Split('[')[0] + "[" + rows_p.Count + "]";
			rows_p.Add(row);
		}
		for (int i = 0; i < rows_p.Count; ++i) {
			rows_p[i].transform.localPosition = new Vector3(0f, -rowHeight_p * i, 0f);
			rows_p[i].gameObject.SetActive(i < count_p);
		}
	}
}
