/*
 * Sweeps a 300-degree clipping arc at 90 degrees per second, wrapping both ends into -180 to 180
 * before refreshing the clipper.
 */
using UnityEngine;

public class TestParticleClipping : MonoBehaviour {
    public ParticleClipper particleClipper;

    private float startAngle = -160;
    private float endAngle;

    void Update () {
        startAngle +=  90f*Time.deltaTime;
        // End is taken before start wraps, then wrapped itself; start 170 gives end 470, wrapped
        // to 110.
        endAngle = startAngle + 300.0f;
        if (startAngle > 180.0f)
        {
            startAngle -= 360.0f;
        }
        if (startAngle < -180.0f)
        {
            startAngle += 360.0f;
        }

        if (endAngle > 180.0f)
        {
            endAngle -= 360.0f;
        }
        if (endAngle < -180.0f)
        {
            endAngle += 360.0f;
        }

        particleClipper.startAngle = startAngle;
        particleClipper.endAngle = endAngle;
        particleClipper.Refresh();
	}
}
