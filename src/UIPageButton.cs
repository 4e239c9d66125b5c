using UnityEngine;

/// <summary>
/// A previous/next arrow. A disabled arrow is greyed but still takes clicks, so its owner can tell
/// the player why it goes no further.
/// </summary>
public class UIPageButton : UICustomButton {

	public		UISprite				sprArrow;

	protected	override	void		OnDestroy					()								{
		base.OnDestroy						();
		sprArrow							= null;
	}

	public		void			RefreshEnable				(bool isEnable_p)				{
		sprArrow.GrayScale					(isEnable_p == false);
	}
}
