using UnityEngine;

/// <summary>
/// A friend's invitation to a championship room, shown over every screen; it goes away once the
/// player is in a room.
/// </summary>
public class UIGlobalInviteGame : UIGlobalBase
{
	public static UIGlobalInviteGame instance;

	void Awake()
	{
		instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (instance == this)
		{
			instance = null;
		}
	}

	public void StartDisappear()
	{
		Close();
	}
}
