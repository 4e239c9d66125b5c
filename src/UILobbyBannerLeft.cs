using System.Collections.Generic;

/// <summary>
/// The banners on the main screen's left side (INIT's leftBannerIcons).
/// </summary>
public class UILobbyBannerLeft : UILobbyBanner
{
	protected override List<P_BannerIcon> GetBannerIcons()
	{
		return GameData.leftBannerIcons;
	}
}
