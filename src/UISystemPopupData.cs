/// <summary>
/// A popup waiting in SystemPopupManager's queue: a notice (text with one button) or an update
/// prompt that may be put off (title, text and the store link).
/// </summary>
public class UISystemPopupData {

	public		enum		PopupType
	{
		NOTICE,
		UPDATE,
	}

	public		PopupType				type;
	public		string					title;
	public		string					text;
	public		string					link;

	public		UISystemPopupData			(PopupType type_p, string title_p, string text_p, string link_p)	{
		type								= type_p;
		title								= title_p;
		text								= text_p;
		link								= link_p;
	}
}
