using System.Collections.Generic;

/// <summary>
/// Reports the game's events (sign-in, ...) to the AppsFlyer analytics service.
/// </summary>
public class AppsFlyerManager
{
	private static AppsFlyerManager _instance;

	public static AppsFlyerManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AppsFlyerManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// keysAndValues_p holds the event's value names and values in turn.
	/// </summary>
	public void SendEventTrack(string eventName_p, string[] keysAndValues_p)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		for (int i = 0; i + 1 < keysAndValues_p.Length; i += 2)
		{
			values[keysAndValues_p[i]] = keysAndValues_p[i + 1];
		}
		AppsFlyer.TrackEvent(eventName_p, values);
	}
}
