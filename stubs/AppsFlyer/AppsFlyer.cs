// Stand-in for the AppsFlyer analytics SDK: the events the game reports are recorded, nothing is
// sent.
using System.Collections.Generic;

public static class AppsFlyer
{
	/// <summary>Stand-in only: every event reported, with its values, in order.</summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> trackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void TrackEvent(string eventName, Dictionary<string, string> eventValues)
	{
		trackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
	}
}
