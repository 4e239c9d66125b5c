/*
 * Extends the shared toggle with a dot that sits at x = 36 when on and -36 when off; SetToggle
 * snaps it there, while RefreshToggle slides it from the opposite side over 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupOptionToggle : UICustomToggle {

    public UIMovingPanel dot;

	protected override void OnDestroy() {
        base.OnDestroy();
        dot = null;
	}
		
    public void SetToggle(bool isOn_p) {
        base.SetToggle(isOn_p);
        dot.transform.localPosition = new Vector3(isOn_p ? 36.0f : -36.0f, 0.0f);
        SetButtonPressedScale();
    }

    public void RefreshToggle(bool isOn_p) {
        base.SetToggle(isOn_p);

        Vector3 start = Vector3.zero;
        Vector3 goal = Vector3.zero;

        // Turning on, for example, moves the dot from -36 to 36.
        start.x = isOn_p ? -36.0f : 36.0f;
        goal.x = start.x * -1.0f;

        dot.Move(start, goal, 0.1f, MathDatas.EASING.OUT);
    }
}
