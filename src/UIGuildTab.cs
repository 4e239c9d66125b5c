using UnityEngine;

/// <summary>
/// A tab of the guild window: its icon, a text for the selected and for the resting look, and a
/// badge with a count, hidden until one is set.
/// </summary>
public class UIGuildTab : UICustomToggle
{
	public UISprite sprIcon;
	public UILabel lblOn;
	public UILabel lblOff;
	public GameObject objBadge;
	public UILabel lblBadge;

	void Awake()
	{
		objBadge.SetActive(false);
	}

	public void Init(string iconSpriteName_p, string onText_p, string offText_p)
	{
		sprIcon.spriteName = iconSpriteName_p;
		lblOn.text = onText_p;
		lblOff.text = offText_p;
	}

	public void SetBadge(string text_p)
	{
		objBadge.SetActive(true);
		lblBadge.text = text_p;
	}
}
