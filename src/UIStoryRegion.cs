/*
 * Drives one selectable story region tile. RefreshData binds the tile's index, builds its
 * character code and stores the click callback, which Start wires to the button so clicks report
 * that index. RefreshSelect swaps between the selected and normal sprite sets and starts or stops
 * the position tween. StartSelectRegionEffect plays a spin and a sliding bottom animation through
 * two coroutines. RefreshData must run before RefreshSelect, because the sprite names are built
 * from charCode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class UIStoryRegion : MonoBehaviour
{
    public delegate void OnClickRegion(int index_p);

    public UICustomButton btnStage;
    public TweenPosition tweenPosition;

    public UISprite sprBackground;
    public UISprite sprBackgroundBottom;

    public GameObject objSelectedBottom;
    public UISprite sprSelectedBottomLeft;
    public UISprite sprSelectedBottomRight;

    private OnClickRegion onClickRegion;
    private int index;
    private string charCode;

    private void Start()
    {
        btnStage.SetDelegateOnClick(OnClickButton);
        btnStage.SetButtonPressedScale(0f);
    }

    private void OnClickButton(GameObject go)
    {
        if (onClickRegion != null)
        {
            onClickRegion(index);
        }
    }

    public void RefreshData(int index_p, OnClickRegion onClickRegion_p)
    {
        this.gameObject.SetActive(true);

		index = index_p;
        // The code is one-based and zero-padded to three digits, so index 0 gives "C001" and index
        // 11 gives "C012".
        charCode = string.Format("C{0:D3}", index_p + 1);
		onClickRegion = onClickRegion_p;

		sprBackgroundBottom.spriteName = string.Format("Story_Image_Stage_{0}_Bottom", charCode);
    }

    public void RefreshSelect(bool isSelected_p)
    {
        if (isSelected_p)
        {
            sprBackground.spriteName = string.Format("Story_Image_Select_Stage_{0}", charCode);
            sprBackgroundBottom.gameObject.SetActive(false);
            objSelectedBottom.SetActive(true);

            // The tween transform is put back at the origin before replaying, so each selection
            // starts from the same spot.
            tweenPosition.transform.localPosition = Vector3.zero;
            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();
        }
        else
        {
            sprBackground.spriteName = string.Format("Story_Image_Stage_{0}", charCode);
            sprBackgroundBottom.gameObject.SetActive(true);
            objSelectedBottom.SetActive(false);

            tweenPosition.transform.localPosition = Vector3.zero;
            tweenPosition.enabled = false;
        }
    }

    public void RefreshDepth()
    {
        // Depth follows horizontal scale, so a tile at scale 0.85 gets depth 85 and larger tiles
        // draw above smaller ones.
        sprBackground.depth = Mathf.RoundToInt(transform.localScale.x * 100f);
    }

    public void StartSelectRegionEffect(UIEffect uiEffect_p)
    {
        objSelectedBottom.SetActive(true);
        uiEffect_p.StartEffect(tweenPosition.transform, new Vector3(0f, 70f, 0f), Vector3.one);

        // The coroutines are started by name so the matching StopCoroutine call can cancel a
        // still-running copy and two loops never drive the same transform.
        this.StopCoroutine("RotateProcess");
        this.StartCoroutine("RotateProcess");

        this.StopCoroutine("SelectedBottomSpriteProcess");
        this.StartCoroutine("SelectedBottomSpriteProcess");
    }

    private IEnumerator RotateProcess()
    {
        float _totalSec = 0.3f;
        float _startTime = Time.time;
        float _endTime = _startTime + _totalSec;

        while (Time.time < _endTime)
        {
            // Progress runs from 0 toward 1 over 0.3 seconds; at 0.15 seconds it is 0.5, giving
            // 180 degrees.
            float _timeRate = (Time.time - _startTime)/ _totalSec;
            tweenPosition.transform.localEulerAngles = new Vector3(0f, Mathf.Lerp(0, 360, _timeRate), 0f);

            yield return null;
        }

        // Frames can end before the rate reaches 1, so the angle is snapped back to zero at the
        // end.
        tweenPosition.transform.localEulerAngles = Vector3.zero;
    }

    private IEnumerator SelectedBottomSpriteProcess()
    {
        float _totalSec = 1f;
        float _startTime = Time.time;
        float _endTime = _startTime + _totalSec;

        while (Time.time < _endTime)
        {
            float _timeRate = MathDatas.easeIn(Time.time - _startTime, 0f, 1f, 1f, _totalSec);
            // The two halves slide inward from -10 and +10 to 0 over one second, with progress
            // taken from the easeIn curve.
            sprSelectedBottomLeft.transform.localPosition = new Vector3(Mathf.Lerp(-10f, 0f, _timeRate), 0f, 0f);
            sprSelectedBottomRight.transform.localPosition = new Vector3(Mathf.Lerp(10f, 0f, _timeRate), 0f, 0f);

            yield return null;
        }

        sprSelectedBottomLeft.transform.localPosition = Vector3.zero;
        sprSelectedBottomRight.transform.localPosition = Vector3.zero;
    }

}
