/*
 * Shows this object only while the given Y is below the threshold; an equal or higher Y hides it.
 */
using UnityEngine;

public class UnderGroundCameraEffectHelper : MonoBehaviour
{
    public float activePosY;

    public void Refresh( float activePosY_p )
    {
        if (activePosY_p < activePosY)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
