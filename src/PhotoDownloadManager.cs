using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the profile and banner photos fetched by address, so each is fetched once. No image
/// decoding is done in this build: a fetched photo is a blank texture named by its address.
/// </summary>
public class PhotoDownloadManager : MonoBehaviour {

	public		delegate	void		OnGetPhoto					(Texture photo_p);

	public		static		PhotoDownloadManager	instance;

	private		Dictionary<string, Texture>		photos			= new Dictionary<string, Texture>();

	void						Awake						()								{
		instance							= this;
	}

	void						OnDestroy					()								{
		RemoveAllDownloadedPhoto			();
		if (instance == this) {
			instance						= null;
		}
	}

	public		void			GetPhoto					(string url_p, OnGetPhoto onGetPhoto_p)	{
		Texture			photo;
		if (photos.TryGetValue(url_p, out photo) == false || photo == null) {
			photo							= new Texture2D(128, 128);
			photo.name						= url_p;
			photos[url_p]					= photo;
		}

		onGetPhoto_p						(photo);
	}

	public		void			RemoveAllDownloadedPhoto	()								{
		foreach (Texture photo in photos.Values) {
			Destroy							(photo);
		}
		photos.Clear						();
	}
}
