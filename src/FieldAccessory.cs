/*
 * Field object that plays a Spine animation and rotates about z; SetAngle only stores the angle,
 * and RenderAngle applies it to the transform.
 */
using DataTable;
using UnityEngine;

public class FieldAccessory : FieldObject
{
    public Spine.Unity.SkeletonAnimation skelAni;

    public void Init()
    {
        base.Init();
    }

    public void StartAnimation(string aniName_p, bool isLoop_p = true, float timeScale_p = 1)
    {
        skelAni.loop = isLoop_p;
        skelAni.timeScale = timeScale_p;
        skelAni.AnimationName = aniName_p;
    }

    public void SetAngle(float angle_p)
    {
        rotationVec.z = angle_p;
    }

    public void RenderAngle()
    {
        gameObject.transform.localEulerAngles = rotationVec;
    }
}
