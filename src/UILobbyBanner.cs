using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main screen's banners (INIT's bannerIcons), one a slot: a banner opens its event in the
/// event popup, or its page in the web view when its link is no event.
/// </summary>
public class UILobbyBanner : MonoBehaviour
{
	public List<UISprite> sprBanners;

	protected virtual List<P_BannerIcon> GetBannerIcons()
	{
		return GameData.bannerIcons;
	}

	public void RefreshData()
	{
		List<P_BannerIcon> icons = GetBannerIcons();
		for (int i = 0; i < sprBanners.Count; ++i)
		{
			sprBanners[i].gameObject.SetActive(i < icons.Count);
			if (i < icons.Count)
			{
				string link = icons[i].link;
				sprBanners[i].spriteName = icons[i].icon;
				UIEventListener.Get(sprBanners[i].gameObject).onClick = go => OnClickBanner(link);
			}
		}
	}

	private void OnClickBanner(string link_p)
	{
		if (GameData.eventDataDic.ContainsKey(link_p))
		{
			UIPopupEvent.instance.Open(link_p);
		}
		else
		{
			UIGlobalWebView.instance.Open(link_p);
		}
	}
}
