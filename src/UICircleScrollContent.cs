/*
 * Holds one ring item's angle, its pending position and scale, and its snapping target; the scroll
 * writes these each step, and only RenderPos pushes them to the transform.
 */
using UnityEngine;

/// <summary>
/// 원형 스크롤에 포함될 컨텐츠 정보를 가지고 있는다.
/// </summary>
public class UICircleScrollContent : MonoBehaviour
{
    #region 멤버변수

    public bool isSubContent;

    /// <summary>
    /// Position and scale are cached here and reach the transform only in RenderPos, so the setters
    /// can run first in any order.
    /// </summary>
    private Vector3 pos;
    private Vector3 scale;
    private float angle;
    private float startSnappingAngle;
    private float endSnappingAngle;

    #endregion 멤버변수

    #region 함수

    public void SetX(float x_p)
    {
        pos.x = x_p;
    }

    public void SetY(float y_p)
    {
        pos.y = y_p;
    }

    public void SetScale(float scale_p)
    {
        // Scales x and y evenly and keeps z at 1.
        scale.x = scale_p;
        scale.y = scale_p;
        scale.z = 1.0f;
    }

    public void SetAngle(float angle_p)
    {
        // Wraps into 0..360: -30 stays -30 after the remainder and then becomes 330, while 725
        // becomes 5.
        angle_p %= 360.0f;
        if (angle_p < 0.0f)
        {
            angle_p += 360.0f;
        }
        angle = angle_p;
    }

    public float GetX()
    {
        return pos.x;
    }

    public float GetY()
    {
        return pos.y;
    }

    public float GetAngle()
    {
        return angle;
    }

    public float GetScale()
    {
        return scale.x;
    }

    public void RenderPos()
    {
        gameObject.transform.localPosition = pos;
        gameObject.transform.localScale = scale;
    }

    public void InitSnapping(float endAngle_p)
    {
        // The start is the angle at the moment snapping begins, and the end is the target
        // SnappingProcess compares against.
        startSnappingAngle = angle;
        endSnappingAngle = endAngle_p;
    }

    public float GetStartSnappingAngle()
    {
        return startSnappingAngle;
    }

    public float GetEndSnappingAngle()
    {
        return endSnappingAngle;
    }

    #endregion 함수
}
