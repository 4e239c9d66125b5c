/*
 * The instance property loads the popup prefab on first use, and OnDestroy clears it so the next
 * access loads it again. Open(CostumeData) opens the popup, then fills it from the costume's id,
 * its ability text and its open flag.
 */
using UnityEngine;

/// <summary>
/// A costume's name, face and score bonus, and whether it is owned.
/// </summary>
public class UIPopupCostumeInfo : UIPopupBase
{
	private static UIPopupCostumeInfo _instance;
	public static UIPopupCostumeInfo instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupCostumeInfo>("UIPopup/UIPopupCostumeInfo");
			}
			return _instance;
		}
	}

	public UILabel lblName;
	public UISprite sprFace;
	public UILabel lblDesc;
	public UILabel lblState;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	public void Open(CostumeData costumeData_p)
	{
		Open();

		lblName.text = UIUtil.GetCostumeNameText(costumeData_p.id);
		// The atlas is set before the sprite name because the name is looked up in that atlas.
		sprFace.atlas = UIUtil.GetFaceIconAtlas(costumeData_p.id);
		sprFace.spriteName = UIUtil.GetFaceIconSpriteName(costumeData_p.id);
		lblDesc.text = costumeData_p.GetCostumeAbilityDesc();
		lblState.text = TextDataManager.instance.GetText(costumeData_p.isOpen ? "POPUP_COSTUME_INFO_OPEN" : "POPUP_COSTUME_INFO_CLOSE");
	}
}
