/*
 * Each frame times ten million float remainders done with % against the same remainder done by
 * truncating division, then logs both times, results and their ratio.
 */
using UnityEngine;

public class TestScriptPerformance : MonoBehaviour {
    private float originalValue = 123456f;
    private float standardValue = 123f;
    public float testAngle = 100f;

    private float lastTime;
    private float nowTime;
    private float tmp0;
    private float tmp1;
    private float time0;
    private float time1;

	void Update () {
        lastTime = Time.realtimeSinceStartup;
        for (int i =0 ;i <10000000;i++)
        {
            tmp0 = originalValue % standardValue;
        }
        nowTime = Time.realtimeSinceStartup;
        time0 = nowTime - lastTime;

        lastTime = Time.realtimeSinceStartup;
        for (int i = 0; i < 10000000; i++)
        {
            // The int cast truncates the quotient: 123456 / 123 ≈ 1003.7 becomes 1003, leaving
            // 123456 - 123369 = 87, as % gives.
            tmp1 = originalValue - (int)(originalValue / standardValue) * standardValue;
        }
        nowTime = Time.realtimeSinceStartup;
        time1 = nowTime - lastTime;
        Debug.Log("======");
        Debug.Log("Mathf     :" + time0 + " , " + tmp0);
        Debug.Log("MathDatas :" + time1 + " , " + tmp1);

        // Below 100% means the manual form ran faster.
        Debug.Log(Mathf.RoundToInt(time1 / time0 * 100.0f) + "%");
	}
 
    private float GetRemainder(float originalValue_p, float standardValue_p)
    {
        return originalValue_p - (int)(originalValue_p / standardValue_p) * standardValue_p;
    }
}
