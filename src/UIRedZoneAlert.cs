/*
 * Plays a red-zone warning: StartRedZoneAlert activates the object and restarts a coroutine that
 * slides the alert body in, animates the red-zone material's line timing and alpha, slides the
 * body back out, then hides the object. The color and position fields are reused buffers that each
 * phase overwrites before writing them out.
 */
using UnityEngine;
using System.Collections;

public class UIRedZoneAlert : MonoBehaviour
{
    public Material matRedZone;
    public GameObject alertBody;
    public UIAnchor anchor;

    private GameTimeObject timeObj = new GameTimeObject();

    private Color lineColor = new Color(1.0f, 0.0f, 0.0f, 0.0f);
    private Vector3 bodyPos = new Vector3(0.0f, 0.0f, 0.0f);

    void OnDestroy()
    {
        this.matRedZone = null;
        this.alertBody = null;
    }

    public void Init ()
    {
        this.Hide();

        // The anchor is enabled only when the high-performance resolution option is on.
        if(EssentialObjectManager.instance.IsHighPerformanceResolutionWithOption())
        {
            this.anchor.enabled = true;
        }
        else
        {
            this.anchor.enabled = false;
        }
    }

    public void StartRedZoneAlert()
    {
        // Activation must come first, since Unity cannot start a coroutine on an inactive object.
        gameObject.SetActive(true);

        // Stopping by name first keeps a single running alert, so a repeated call restarts the
        // sequence.
        StopCoroutine("RedZoneAlertProcess");
        StartCoroutine("RedZoneAlertProcess");
    }

    IEnumerator RedZoneAlertProcess()
    {
        matRedZone.SetFloat("_LineTime",1.0f);
        
        lineColor.a = 0.35f;
        this.matRedZone.SetColor("_LineColor", lineColor);

        bodyPos.x = -250.0f;
        this.alertBody.transform.localPosition = this.bodyPos;

        // Alert Show
        timeObj.StartTime(0.25f, 250.0f, -250.0f);
        while(timeObj.IsEndTime() == false)
        {
            bodyPos.x = timeObj.GetEaseOutValue(1);
            this.alertBody.transform.localPosition = bodyPos;
            yield return null;
        }

        bodyPos.x = 0.0f;
        this.alertBody.transform.localPosition = bodyPos;

        // Radar On
        timeObj.StartTime(2, 720, 0);
        while(timeObj.IsEndTime() == false)
        {
            // Sweeps from 1 down to 0 twice per second; at 0.3 seconds, 0.6 % 1 gives 0.6, so 0.4.
            float timeRate = 1.0f - (timeObj.GetElapsedSec() * 2) % 1.0f;         
            this.matRedZone.SetFloat("_LineTime", timeRate);

            // Alpha swings around 0.35 by 0.15 times the sine value.
            lineColor.a = 0.35f + MathDatas.Sin(timeObj.GetLinearValue()) * 0.15f;
            this.matRedZone.SetColor("_LineColor", lineColor);
            yield return null;
        }

        // Alert Hide
        timeObj.StartTime(0.25f, -250.0f, 0.0f);
        while(timeObj.IsEndTime() == false)
        {
            bodyPos.x = timeObj.GetEaseOutValue(1);
            this.alertBody.transform.localPosition = bodyPos;
            yield return null;
        }

        bodyPos.x = -250.0f;
        this.alertBody.transform.localPosition = bodyPos;

        yield return null;
        this.Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
