/*
 * Forwards press and drag events from its own GameObject to the assigned circle scroll.
 */
using UnityEngine;

/// <summary>
/// 원형 스크롤 탐지기
/// </summary>
public class UICircleScrollDetector : MonoBehaviour
{
    #region 멤버변수

    public UICircleScrollBase uiCircleScroll;

    #endregion 멤버변수

    #region 유니티 소멸 함수

    private void OnDestroy()
    {
        // Drops the scroll reference on teardown.
        uiCircleScroll = null;
    }

    #endregion 유니티 소멸 함수

    #region 유니티 함수

    private void Start()
    {
        UIEventListener.Get(gameObject).onPress = OnPressDetector;
        UIEventListener.Get(gameObject).onDrag = OnDragDetector;
    }

    #endregion 유니티 함수

    #region 함수

    private void OnPressDetector(GameObject go_p, bool pressed_p)
    {
        uiCircleScroll.Press(pressed_p);
    }

    private void OnDragDetector(GameObject go_p, Vector2 delta_p)
    {
        // The drag delta is ignored because the scroll measures movement from
        // UICamera.lastEventPosition itself.
        uiCircleScroll.Drag(false);
    }

    #endregion 함수
}
