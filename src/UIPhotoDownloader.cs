using UnityEngine;

/// <summary>
/// Shows the photo at an address on its texture, through PhotoDownloadManager's cache.
/// </summary>
public class UIPhotoDownloader : MonoBehaviour {

	public		delegate	void		OnCompleteDownload			(Texture photo_p);
	public		delegate	void		OnFailDownload				();

	public		UITexture				uiTexture;

	private		string					photoUrl;

	void						OnDestroy					()								{
		uiTexture							= null;
	}

	/// <summary>
	/// A photo that arrives after another Init asked for a different address is not shown.
	/// </summary>
	public		void			Init						(string url_p, OnCompleteDownload onComplete_p, OnFailDownload onFail_p)	{
		photoUrl							= url_p;
		uiTexture.mainTexture				= null;

		if (string.IsNullOrEmpty(url_p) || PhotoDownloadManager.instance == null) {
			if (onFail_p != null) onFail_p	();
			return;
		}

		PhotoDownloadManager.instance.GetPhoto	(url_p, delegate (Texture photo_p) {
			if (this == null || photoUrl != url_p) return;

			uiTexture.mainTexture			= photo_p;

			if (onComplete_p != null) onComplete_p	(photo_p);
		});
	}
}
