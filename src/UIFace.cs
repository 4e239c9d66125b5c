using UnityEngine;

/// <summary>
/// A player's face: the shared profile photo when there is one, otherwise the default face.
/// </summary>
public class UIFace : MonoBehaviour {

	public		UISprite				sprDefaultFace;
	public		UIPhotoDownloader		uiPhoto;

	void						OnDestroy					()								{
		sprDefaultFace						= null;
		uiPhoto								= null;
	}

	/// <summary>
	/// An empty address or "N" (a photo the player does not share) shows the default face.
	/// </summary>
	public		void			SetData						(string photoUrl_p, bool isGrayScale_p)	{
		bool			hasPhoto			= string.IsNullOrEmpty(photoUrl_p) == false && photoUrl_p != "N";

		sprDefaultFace.gameObject.SetActive	(hasPhoto == false);
		sprDefaultFace.GrayScale			(isGrayScale_p);
		uiPhoto.gameObject.SetActive		(hasPhoto);

		if (hasPhoto) {
			uiPhoto.Init					(photoUrl_p, null, null);
			uiPhoto.uiTexture.GrayScale		(isGrayScale_p);
		}
	}
}
