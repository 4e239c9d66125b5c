using System;

using UnityEngine;

/// <summary>
/// 원형 스크롤의 정보
/// </summary>
[System.Serializable]
public class UICircleScrollOption
{
    /// <summary>
    /// The x position spans -radiusX to +radiusX around the parent.
    /// </summary>
    public float radiusX; //반지름 - X
    public float radiusY; //반지름 - Y
    /// <summary>
    /// This is the lowest y, where the front item sits.
    /// </summary>
    public float pivotY; //피벗 - Y
    public float minScale; //최솟값scale
    public float maxScale; //최댓값scale
    /// <summary>
    /// This bonus applies only near the front item.
    /// </summary>
    public float addMaxScale; //최댓값scale에 추가되는 scale 수치
    public float centerAngle; //중앙에 위치하는 각도
    public float subContentMaxAngle;
}
