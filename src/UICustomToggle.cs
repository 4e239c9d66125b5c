using UnityEngine;

/// <summary>
/// A button with an on and an off look. A click does not flip it; its owner sets the state
/// (SetToggle) or flips it (SetToggleButton) once the click is handled.
/// </summary>
public class UICustomToggle : UICustomButton {

	public		GameObject				objOn;
	public		GameObject				objOff;

	private		bool					_isOn;

	public		bool					isOn						{ get { return _isOn; } }

	protected	override	void		OnDestroy					()								{
		base.OnDestroy						();
		objOn								= null;
		objOff								= null;
	}

	public		void			SetToggle					(bool isOn_p)					{
		_isOn								= isOn_p;

		if (objOn != null) objOn.SetActive	(isOn_p);
		if (objOff != null) objOff.SetActive	(isOn_p == false);
	}

	public		void			SetToggleButton				()								{
		SetToggle							(_isOn == false);
	}
}
