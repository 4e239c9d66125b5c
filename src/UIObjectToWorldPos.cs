/*
 * Keeps a UI object placed over a target object in the game world. Each frame it projects the
 * target through the main game camera into viewport space, maps that point back out through the UI
 * camera, and adds the calculateX/Y offsets. Init must run first: it captures the camera and the
 * starting position, then hides the object. StartShow_Time follows the target for a set span of
 * GamePlay time, while StartShow follows it until SetCheckEnd(true) is called. Both coroutines
 * write into the shared worldPos through SetWorldX/Y and RenderWorldPos.
 */
using System.Collections;
using UnityEngine;

public class UIObjectToWorldPos : MonoBehaviour {

    public GameObject targetObject;

    float calculateX = 0f;
    float calculateY = 0f;
    Camera sourceCam;
    Vector3 worldPos;
    Vector3 tmpViewportVec;
    Vector3 tmpWorldVec;

    float startTime;
    float endTime;

    bool isCheckEnd;

    protected virtual void OnDestroy()
    {
        targetObject = null;
        sourceCam = null;
    }

    public void Init() {
        sourceCam = GameCameraManager.instance.GetMainGameCamera();
        // worldPos keeps this z for every later placement, since only x and y are ever
        // overwritten.
        worldPos = gameObject.transform.position;
        gameObject.SetActive(false);
    }

    public void SetCalucateX(float pos_x) {
        calculateX = pos_x;
    }

    public void SetCalucateY(float pos_y) {
        calculateY = pos_y;
    }

    public void SetWorldX(float pos_x) {
        worldPos.x = pos_x;
    }

    public void SetWorldY(float pos_y) {
        worldPos.y = pos_y;
    }

    public void RenderWorldPos() {
        gameObject.transform.position = worldPos;
    }

    public void StartShow_Time(float time_p)
    {
        gameObject.SetActive(true);

        // Example: with GamePlay.time at 12 and time_p at 3, endTime is 15, and the loop runs once
        // per frame until the time reaches 15.
        endTime = GamePlay.time + time_p;

        StartCoroutine(ShowTimeProcess());
    }

    IEnumerator ShowTimeProcess()
    {
        while(GamePlay.time < endTime)
        {
            // The viewport point runs from 0 to 1 across the game camera's view, so the same
            // screen spot maps into the UI camera's space. A target at viewport (0.5, 0.5) lands
            // at the centre of the UI camera's view before the offsets are added.
            tmpViewportVec = sourceCam.WorldToViewportPoint(targetObject.transform.position);
            tmpWorldVec = UIGamePlayBase.instance.mainCamera.ViewportToWorldPoint(tmpViewportVec);
            SetWorldX(tmpWorldVec.x + calculateX);
            SetWorldY(tmpWorldVec.y + calculateY);
            RenderWorldPos();

            yield return null;
        }

        gameObject.SetActive(false);
    }

    public void StartShow()
    {
        gameObject.SetActive(true);

        isCheckEnd = false;
        StartCoroutine(ShowProcess());
    }

    IEnumerator ShowProcess()
    {
        // The loop stops only after SetCheckEnd(true); the object hides on the following frame.
        while (!isCheckEnd)
        {
            tmpViewportVec = sourceCam.WorldToViewportPoint(targetObject.transform.position);
            tmpWorldVec = UIGamePlayBase.instance.mainCamera.ViewportToWorldPoint(tmpViewportVec);
            SetWorldX(tmpWorldVec.x + calculateX);
            SetWorldY(tmpWorldVec.y + calculateY);
            RenderWorldPos();

            yield return null;
        }

        gameObject.SetActive(false);
    }

    public void Hide() {
        gameObject.SetActive(false);

        isCheckEnd = false;
        StopCoroutine("ShowProcess");
    }

    public void SetCheckEnd(bool checkend_p) {
        isCheckEnd = checkend_p;
    }
}
