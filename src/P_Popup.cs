using System.Collections.Generic;

/// <summary>
/// A popup the server sends (maintenance, update, error): its title and text, a link, and options
/// such as LEFTSEC (seconds until maintenance ends) and MARKET (the store page).
/// </summary>
public class P_Popup
{
	public string title;
	public string text;
	public string link;
	public Dictionary<string, string> options;
}
