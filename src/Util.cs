using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Parsing and formatting helpers shared by the data classes and the UI.
/// </summary>
public static class Util
{
	public const float DEFAULT_SCREEN_WIDTH = 1280f;
	public const float DEFAULT_SCREEN_HEIGHT = 720f;

	public static int ParseInt(string value_p)
	{
		int result;
		return int.TryParse(value_p, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
	}

	public static float ParseFloat(string value_p)
	{
		float result;
		return float.TryParse(value_p, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
	}

	public static T ParseEnum<T>(string value_p, T default_p) where T : struct
	{
		T result;
		return Enum.TryParse(value_p, true, out result) ? result : default_p;
	}

	/// <summary>
	/// "KEY:VALUE,KEY:VALUE" into a dictionary. A pair without ':' maps its key to an empty value.
	/// </summary>
	public static Dictionary<string, string> StringToDictionary(string src_p)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(src_p))
		{
			return result;
		}
		foreach (string pair in src_p.Split(','))
		{
			int index = pair.IndexOf(':');
			if (index < 0)
			{
				result[pair.Trim()] = string.Empty;
			}
			else
			{
				result[pair.Substring(0, index).Trim()] = pair.Substring(index + 1).Trim();
			}
		}
		return result;
	}

	public static string GetCommaString(double value_p)
	{
		return value_p.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A real-money price for display, e.g. "1200" gives "₩1,200". Text that is no number is shown as it is.
	/// </summary>
	public static string GetCommaCashString(string cash_p)
	{
		double value;
		if (!double.TryParse(cash_p, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			return cash_p;
		}
		return "₩" + value.ToString("#,0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "RRGGBB" or "RRGGBBAA" into a colour.
	/// </summary>
	public static Color HexToColor(string hex_p)
	{
		byte r = byte.Parse(hex_p.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex_p.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex_p.Substring(4, 2), NumberStyles.HexNumber);
		byte a = hex_p.Length >= 8 ? byte.Parse(hex_p.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color32(r, g, b, a);
	}

	/// <summary>
	/// How much wider the screen's aspect is than the default 1280x720 layout (1 on a 16:9 screen).
	/// </summary>
	public static float GetScreenWidthRateFromDefault()
	{
		return ((float)Screen.width / Screen.height) / (DEFAULT_SCREEN_WIDTH / DEFAULT_SCREEN_HEIGHT);
	}
}
