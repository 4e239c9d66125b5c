using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device back key (Escape). A method set with SetOnEscapeMethod runs once on the next press;
/// otherwise the popup opened last closes through its CloseByEscape.
/// </summary>
public class InputManager : MonoBehaviour {

	public		static		InputManager		instance;

	/// <summary>
	/// Open popups and globals in the order opened; each answers CloseByEscape.
	/// </summary>
	private		static		List<MonoBehaviour>	openedPopups		= new List<MonoBehaviour>();

	private		UIEventListener.VoidDelegate	onEscapeMethod;

	void						Awake						()								{
		if (instance == null) {
			instance						= this;
		}
		else if (instance != this) {
			Destroy							(this);
		}
	}

	void						OnDestroy					()								{
		if (instance == this) {
			instance						= null;
		}
		onEscapeMethod						= null;
	}

	void						Update						()								{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnEscape						();
		}
	}

	public		void			SetOnEscapeMethod			(UIEventListener.VoidDelegate onEscape_p)	{
		onEscapeMethod						= onEscape_p;
	}

	public		static		void	AddPopup				(MonoBehaviour popup_p)			{
		openedPopups.Remove					(popup_p);
		openedPopups.Add					(popup_p);
	}

	public		static		void	RemovePopup				(MonoBehaviour popup_p)			{
		openedPopups.Remove					(popup_p);
	}

	void						OnEscape					()								{
		UIEventListener.VoidDelegate	method	= onEscapeMethod;
		onEscapeMethod						= null;

		// A method left by an object destroyed since (its scene unloaded) is dropped.
		Object			target				= method != null ? method.Target as Object : null;
		if (method != null && (method.Target is Object == false || target != null)) {
			method							(null);
			return;
		}

		for (int i = openedPopups.Count - 1; i >= 0; --i) {
			MonoBehaviour	popup			= openedPopups[i];
			if (popup == null || popup.gameObject.activeInHierarchy == false) {
				openedPopups.RemoveAt		(i);
				continue;
			}
			popup.SendMessage				("CloseByEscape");
			return;
		}
	}
}
