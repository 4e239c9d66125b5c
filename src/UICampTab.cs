using UnityEngine;

/// <summary>
/// A camp tab (character, ride, pet, capsule): its name and the face of what the team has on it,
/// lit while shown.
/// </summary>
public class UICampTab : UICustomToggle
{
	public UILabel lblName;
	public UISprite sprFace;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		lblName = null;
		sprFace = null;
	}

	public void Refresh(UICampPanel.State state_p, string code_p, bool isSelected_p)
	{
		SetToggle(isSelected_p);
		lblName.text = TextDataManager.instance.GetText("UI_CAMP_TAB_" + state_p);
		sprFace.gameObject.SetActive(string.IsNullOrEmpty(code_p) == false);
		if (string.IsNullOrEmpty(code_p) == false)
		{
			sprFace.atlas = UIUtil.GetFaceIconAtlas(code_p);
			sprFace.spriteName = UIUtil.GetFaceIconSpriteName(code_p);
		}
	}
}
