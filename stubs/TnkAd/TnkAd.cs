// Stand-in for the Tnk ad SDK's plugin: the actions the game reports as completed are recorded,
// nothing is sent.
using System.Collections.Generic;

namespace TnkAd
{
	public class Plugin
	{
		static readonly Plugin instance = new Plugin();
		public static Plugin Instance { get { return instance; } }

		/// <summary>Stand-in only: every action reported, in order.</summary>
		public readonly List<string> completedActions = new List<string>();

		public void actionCompleted(string actionName)
		{
			completedActions.Add(actionName);
		}
	}
}
