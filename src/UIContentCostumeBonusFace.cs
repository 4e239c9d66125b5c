/*
 * Shows one costume's face icon, three background tints and bonus percentage, and opens the
 * costume info popup when the face is tapped. RefreshData stores the costume and redraws
 * everything from it, or hides the object when given null. OnClickFace reads the stored costume,
 * so taps before the first RefreshData, or after a null one, do nothing. Start hooks the face
 * button, so btnFace must be assigned in the scene.
 */
using UnityEngine;

public class UIContentCostumeBonusFace : MonoBehaviour
{
	public UISprite sprBackground = null;
	public UISprite sprBackground2 = null;
	public UISprite sprBackground3 = null;
	public UISprite sprLock = null;
	public UICustomButton btnFace = null;
	public UISprite sprFace = null;
	public UILabel lblBonus = null;

	/// <summary>
	/// Costume from the last RefreshData call; null makes OnClickFace a no-op.
	/// </summary>
	private CostumeData costumeData = null;

	void OnDestroy()
	{
		sprBackground = null;
		sprBackground2 = null;
		sprBackground3 = null;
		sprLock = null;
		btnFace = null;
		sprFace = null;
		lblBonus = null;
	}

	// Use this for initialization
	void Start ()
	{
		btnFace.SetDelegateOnClick(OnClickFace);
	}

	void OnClickFace(GameObject go)
	{
		if(costumeData != null)
			UIPopupCostumeInfo.instance.Open(costumeData);
	}

	public void RefreshData(CostumeData data_p, int index_p)
	{
		costumeData = data_p;
		
		if (data_p != null)
		{
			gameObject.SetActive(true);
			
			// The lock sprite is hidden for every non-null costume, whether open or not.
			sprLock.gameObject.SetActive(false);

			// Index 0 picks the open palette from the costume's own isOpen alone; any other index
			// also needs the object data with the same id to be open.
			if (index_p == 0)
			{
				if (data_p.isOpen == true)
				{
					sprBackground.color = Util.HexToColor("7D92FCFF");
					sprBackground2.color = Util.HexToColor("C3CDFFFF");
					sprBackground3.color = Util.HexToColor("A3B3FFFF");
				}
				else
				{
					sprBackground.color = Util.HexToColor("CACACAFF");
					sprBackground2.color = Util.HexToColor("E6E6E6FF");
					sprBackground3.color = Util.HexToColor("CACACAFF");
				}
			}
			else
			{
				ObjectBaseData objectData = GameData.GetObjectData(data_p.id);
				// When no object data exists for the id, the backgrounds keep whatever colours an
				// earlier refresh gave them.
				if(objectData != null)
				{
					if (objectData.isOpen == true && data_p.isOpen == true)
					{
						sprBackground.color = Util.HexToColor("7D92FCFF");
						sprBackground2.color = Util.HexToColor("C3CDFFFF");
						sprBackground3.color = Util.HexToColor("A3B3FFFF");
					}
					else
					{
						sprBackground.color = Util.HexToColor("CACACAFF");
						sprBackground2.color = Util.HexToColor("E6E6E6FF");
						sprBackground3.color = Util.HexToColor("CACACAFF");
					}
				}
			}
			
			sprFace.atlas = UIUtil.GetFaceIconAtlas(data_p.id);
			sprFace.spriteName = UIUtil.GetFaceIconSpriteName(data_p.id);
			
			// An unopened costume's face is drawn grayscale and with a different tint from an
			// opened one.
			if (data_p.isOpen == true)
			{
				sprFace.GrayScale(false);
				sprFace.color = Util.HexToColor("ffffff");
			}
			else
			{
				sprFace.GrayScale(true);
				sprFace.color = Util.HexToColor("FFFFFF80");
			}
			
			// For example, an ability value of 5 shows as "+5%".
			lblBonus.text = string.Format("+{0}%", data_p.GetAbilityValue());
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
