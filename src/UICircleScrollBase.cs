using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Base for circular scrolls: holds the shared option and callbacks, and maps an item's angle to
/// ellipse position and scale. Subclasses override Press and Drag.
/// </summary>
public class UICircleScrollBase : MonoBehaviour
{
    public delegate void OnCompleteScroll();
    public delegate void OnScrolling();
    public delegate void OnStartScroll();
    public delegate void OnFrontContent();

    protected const float SENSIBILITY = 150.0f;
    protected const float SNAPPING_DRAG_VALUE = 5.0f;
    protected const float STOP_SNAPPING_ANGLE = 3.0f;
    protected const float SCROLL_TO_PAGE_DRAG_VALUE = 5.0f;

    public UICircleScrollOption option;
    protected OnStartScroll onStartScroll;
    protected OnScrolling onScrolling;
    protected OnCompleteScroll onCompleteScroll;
    protected OnFrontContent onFrontContent;

    public virtual void Press(bool isPress_p)
    {
    }

    public virtual void Drag(bool isAutoSpin_p)
    {
    }

    /// <summary>
    /// 원점에서 각도로 x좌표를 구해준다.
    /// </summary>
    /// <param name="angle_p">각도</param>
    /// <returns></returns>
    protected float GetCircleX(float angle_p)
    {
        // At angle 0 this is Cos(-90) = 0, so the front item sits at x = 0. The added Sin term
        // bends the spacing so items bunch toward the back.
        return option.radiusX * MathDatas.Cos(angle_p - 90.0f + GetCirclePosRate(angle_p));
    }

    /// <summary>
    /// 원점에서 각도로 y좌표를 구해준다.
    /// </summary>
    /// <param name="angle_p">각도</param>
    /// <returns></returns>
    protected float GetCircleY(float angle_p)
    {
        // The (Sin + 1) * 0.5 keeps y between pivotY and pivotY + radiusY. Angle 0 gives Sin(-90)
        // = -1, so the front item sits at the lowest y, pivotY.
        return option.radiusY * (MathDatas.Sin(angle_p - 90.0f + GetCirclePosRate(angle_p)) + 1.0f) * 0.5f + option.pivotY;
    }

    /// <summary>
    /// 각도 보정 수치를 구한다.
    /// </summary>
    /// <param name="angle_p">각도</param>
    /// <returns></returns>
    protected float GetCirclePosRate(float angle_p)
    {
        // This is zero at 0 and 180 degrees, so the front and back items stay put and only the
        // side items are shifted by up to 0.3.
        return MathDatas.Sin(angle_p) * 0.3f;
    }

    /// <summary>
    /// 원점에서 각도로 스케일을 구해준다.
    /// </summary>
    /// <param name="angle_p">각도</param>
    /// <returns></returns>
    protected float GetCircleScale(float angle_p)
    {
        // Cos(0) = 1 gives maxScale at the front and Cos(180) = -1 gives minScale at the back. The
        // extra bonus is added on top.
        return Mathf.Lerp(option.minScale, option.maxScale, (MathDatas.Cos(angle_p) + 1) * 0.5f) + GetCircleScaleRate(angle_p);
    }

    /// <summary>
    /// 스케일 보정 수치를 구한다.
    /// </summary>
    /// <param name="angle_p">각도</param>
    /// <returns></returns>
    protected float GetCircleScaleRate(float angle_p)
    {
        angle_p = MathDatas.Abs(angle_p);
        // For an angle between 0 and 360, Sin(angle / 2) is 0 at 0 degrees and 1 at 180 degrees.
        // So the full addMaxScale is added only at the front, and it fades to 0 at the back.
        return option.addMaxScale * (1.0f - MathDatas.Sin(angle_p * 0.5f));
    }

    /// <summary>
    /// 마지막 입력된 지점을 x좌표로 0~1 비율로 보여준다.
    /// </summary>
    /// <returns></returns>
    protected float GetLastEventScreenRateX()
    {
        // This divides by Screen.width, so the drag speed is the same on any screen size. The
        // result is 0 at the left edge and 1 at the right.
        return UICamera.lastEventPosition.x / Screen.width;
    }

    /// <summary>
    /// 원형 스크롤에 포함된 컨텐츠 리스트를 가져온다.
    /// </summary>
    /// <returns></returns>
    protected List<UICircleScrollContent> GetContentList(bool isSubContent_p)
    {
        // The list order follows the child order in the hierarchy, and Camp uses that order as
        // page numbers. Inactive children are left out, so hiding one changes the page count and
        // the numbering.
        List<UICircleScrollContent> list = new List<UICircleScrollContent>();
        for (int i = 0; i < transform.childCount; i++)
        {
            UICircleScrollContent content = transform.GetChild(i).GetComponent<UICircleScrollContent>();
            if (content != null && content.gameObject.activeSelf && content.isSubContent == isSubContent_p)
            {
                list.Add(content);
            }
        }

        return list;
    }
}
