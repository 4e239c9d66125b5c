/*
 * Rotates a ring of child contents around an ellipse in response to touch, then settles one
 * content in the front slot as the current page. Init gathers the active non-sub contents and
 * places them evenly through FixPosition. Press and Drag, fed by the detector, turn each finger
 * move into an angle step that is applied to every content. On release, a slow drag snaps toward a
 * neighbouring page, no drag settles at once, and a fast one starts AutoSpinProcess.
 * AutoSpinProcess decays the step each frame and hands over to SnappingProcess, which keeps
 * stepping until the contents reach their targets; FixPosition then sets exact angles.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 원형 스크롤
/// </summary>
public class UICircleScrollCamp : UICircleScrollBase
{
    #region 멤버변수

    /// <summary>
    /// Angle step applied to every content in the current Drag call.
    /// </summary>
    private float dragValue = 0.0f;
    /// <summary>
    /// Last input x as a 0..1 share of screen width, the base for the next drag delta.
    /// </summary>
    private float lastEventX = 0.0f;
    /// <summary>
    /// Signed step of the latest drag. Its sign sets the spin direction and which side
    /// GetPageByLastDragValue searches, and both coroutines keep stepping by it.
    /// </summary>
    private float lastDragValue = 0.0f;
    /// <summary>
    /// Angle between neighbouring contents, 360 divided by the content count.
    /// </summary>
    private float angleOfArc = 0.0f;
    private List<UICircleScrollContent> contents;
    /// <summary>
    /// Index of the content last placed at angle 0 by FixPosition.
    /// </summary>
    private int nowPage = 0;
    private bool isSnapping = false;
    private bool isAutoSpin = false;
    /// <summary>
    /// Scratch value shared by the placement loops; it means nothing between calls.
    /// </summary>
    private float tmpAngle = 0.0f;
    /// <summary>
    /// Holds the sign opposite to lastDragValue, so AutoSpinProcess moves the step toward zero.
    /// </summary>
    private float dragDecreaseValue = 0.0f;
    /// <summary>
    /// Page SnappingProcess aims at, set by Snapping just before the coroutine starts.
    /// </summary>
    private int snappingPage = 0;
    private bool isStopSnapping = false;
    /// <summary>
    /// Scratch values for the page searches below; they are overwritten on each search.
    /// </summary>
    private float tmpMinY = 0.0f;
    private float tmpNowY = 0.0f;
    private int tmpIndex = 0;

    #endregion 멤버변수

    #region 함수

    public int GetNowPage()
    {
        return nowPage;
    }

    public bool IsScrolling()
    {
        // AutoSpinProcess starts snapping before it clears isAutoSpin, so this stays true across
        // the handover.
        return isSnapping || isAutoSpin;
    }

    public float GetAngle(int index_p)
    {
        // Indices at or past the count return 0 rather than an angle.
        if (index_p < contents.Count)
        {
            return contents[index_p].GetAngle() - 90.0f;
        }
        return 0.0f;
    }

    /// <summary>
    /// UI 원형 스크롤을 초기화한다.
    /// </summary>
    /// <param name="index_p">시작 페이지</param>
    /// <param name="onStartScroll_p">스크롤 시작</param>
    /// <param name="onScrolling_p">스크롤 중</param>
    /// <param name="onCompleteScroll_p">스크롤 종료</param>	
    /// <param name="onFrontContent_p">최전방에 컨텐츠가 등록됨</param>	
    /// <param name="option_p">원형 스크롤 옵션</param>
    public void Init(int index_p, OnStartScroll onStartScroll_p, OnScrolling onScrolling_p, OnCompleteScroll onCompleteScroll_p, OnFrontContent onFrontContent_p, UICircleScrollOption option_p = null)
    {
        onStartScroll = onStartScroll_p;
        onScrolling = onScrolling_p;
        onCompleteScroll = onCompleteScroll_p;
        onFrontContent = onFrontContent_p;
        if (option_p != null)
        {
            option = option_p;
        }
        // Only active children that are not sub contents take part, and their child order is the
        // page order.
        contents = GetContentList(false);
        // With five contents this is 72, so the page slots sit at 0, 72, 144, 216 and 288.
        angleOfArc = 360.0f / contents.Count;
        // isInit true places the contents without firing onCompleteScroll.
        FixPosition(index_p, true);
    }

    /// <summary>
    /// 원형 스크롤에 터치 이벤트를 전달한다.
    /// </summary>
    /// <param name="isPress_p">터치 중인지 여부</param>
    public override void Press(bool isPress_p)
    {
        base.Press(isPress_p);
        if (isPress_p)
        {
            // This is the start point for the first Drag delta, and lastDragValue is cleared so a
            // tap without movement counts as no drag.
            lastEventX = GetLastEventScreenRateX();
            lastDragValue = 0.0f;
            // The coroutines are stopped by name, which in Unity only works because they were also
            // started by name. Touching the ring halts any spin or snap at once.
            base.StopCoroutine("SnappingProcess");
            base.StopCoroutine("AutoSpinProcess");

            if (onStartScroll != null)
            {
                onStartScroll();
            }
        }
        else
        {
            // On release, a step below 5 means a slow drag or none, and anything faster spins on
            // by inertia.
            if (MathDatas.Abs(lastDragValue) < SCROLL_TO_PAGE_DRAG_VALUE)
            {
                // A slow but real drag is raised to a step of exactly 5 in its own direction, so
                // the snap keeps moving that way at a steady pace; for example, -2 becomes -5.
                if (lastDragValue != 0.0f)
                {
                    if (lastDragValue < 0.0f)
                    {
                        lastDragValue = -SCROLL_TO_PAGE_DRAG_VALUE;
                    }
                    else
                    {
                        lastDragValue = SCROLL_TO_PAGE_DRAG_VALUE;
                    }
                    Snapping(GetPageByLastDragValue(lastDragValue));
                }
                else
                {
                    // With no movement at all, the ring jumps straight to the content lowest on
                    // screen, with no animation.
                    isSnapping = false;
                    isAutoSpin = false;
                    FixPosition(GetPageByPos());
                }
            }
            else
            {
                base.StartCoroutine("AutoSpinProcess");
            }
        }
    }

    /// <summary>
    /// 원형 스크롤에 드래그 이벤트를 전달한다.
    /// </summary>
    /// <param name="isAutoSpin_p">자동으로 회전하는지 여부</param>
    public override void Drag(bool isAutoSpin_p)
    {
        base.Drag(isAutoSpin_p);
        dragValue = 0.0f;
        if (isAutoSpin_p == false)
        {
            // Finger movement becomes an angle step: moving across a tenth of the screen width
            // gives 0.1 * 150 = 15.
            dragValue = (GetLastEventScreenRateX() - lastEventX) * SENSIBILITY;
            lastEventX = GetLastEventScreenRateX();
            lastDragValue = dragValue;
        }
        else
        {
            // Auto-spin and snapping reuse the stored step, so each frame advances by
            // lastDragValue.
            dragValue = lastDragValue;
        }

        for (int i = 0; i < contents.Count; i++)
        {
            // Position and scale are computed from this unwrapped sum, while SetAngle stores it
            // wrapped into 0..360.
            tmpAngle = contents[i].GetAngle() + dragValue;
            contents[i].SetAngle(tmpAngle);
            contents[i].SetX(GetCircleX(tmpAngle));
            contents[i].SetY(GetCircleY(tmpAngle));
            contents[i].SetScale(GetCircleScale(tmpAngle));
            // Nothing moves on screen until RenderPos copies the cached position and scale to the
            // transform.
            contents[i].RenderPos();
        }

        if (onScrolling != null)
        {
            onScrolling();
        }

        // The angles were already advanced, so this test asks whether one more step of the same
        // size would carry a content out of 0..360, past the front slot at 0. onFrontContent fires
        // once for each such content.
        for (int i = 0; i < contents.Count; i++)
        {
            if ((int)(contents[i].GetAngle() / 360) != (int)((contents[i].GetAngle() + dragValue) / 360) || ((contents[i].GetAngle() % 360 > 0.0f && (contents[i].GetAngle() + dragValue) % 360 < 0.0f) || (contents[i].GetAngle() % 360 < 0.0f && (contents[i].GetAngle() + dragValue) % 360 > 0.0f)))
            {
                if (onFrontContent != null)
                {
                    onFrontContent();
                }
            }
        }
    }

    private IEnumerator AutoSpinProcess()
    {
        isAutoSpin = true;
        if (lastDragValue > 0.0f)
        {
            dragDecreaseValue = -1.0f;
        }
        else
        {
            dragDecreaseValue = +1.0f;
        }

        while (true)
        {
            // The step shrinks by 100 per second while it is above 10, and more slowly below that;
            // for example, a step of 30 at 60 frames per second loses about 1.7 per frame until it
            // reaches 10.
            if (MathDatas.Abs(lastDragValue) > 10.0f)
            {
                lastDragValue += dragDecreaseValue * Time.deltaTime * 100.0f;
            }
            else if (MathDatas.Abs(lastDragValue) > SCROLL_TO_PAGE_DRAG_VALUE)
            {
                lastDragValue += dragDecreaseValue * Time.deltaTime * 20.0f;
            }
            else
            {
                lastDragValue += dragDecreaseValue * Time.deltaTime * 10.0f;
            }
            Drag(true);
            // The loop stops when the step changes sign or falls below 5, after Drag has already
            // applied the last step.
            if ((dragDecreaseValue > 0.0f && lastDragValue > 0.0f) || (dragDecreaseValue < 0.0f && lastDragValue < 0.0f) || MathDatas.Abs(lastDragValue) < SCROLL_TO_PAGE_DRAG_VALUE)
            {
                break;
            }

            yield return null;
        }

        // The leftover step keeps driving SnappingProcess, and the page is picked on the side the
        // ring is still turning toward.
        Snapping(GetPageByLastDragValue(lastDragValue));
        isAutoSpin = false;
    }

    private void Snapping(int targetPage_p)
    {
        // The page is kept in a field because the coroutine is started by name with no argument.
        snappingPage = targetPage_p;
        base.StartCoroutine("SnappingProcess");
    }

    private IEnumerator SnappingProcess()
    {
        isSnapping = true;
        isStopSnapping = false;
        for (int i = 0; i < contents.Count; i++)
        {
            // Each content gets the angle it must end at for snappingPage, using the same slot
            // layout as FixPosition.
            contents[i].InitSnapping(angleOfArc * GetIndexByPage(i, snappingPage));
        }

        while (true)
        {
            for (int i = 0; i < contents.Count; i++)
            {
                // All contents move by the same step and already keep their target spacing, so one
                // content within 3 of its target means the ring is aligned. FixPosition then
                // removes the remaining error.
                if (MathDatas.Abs(contents[i].GetAngle() - contents[i].GetEndSnappingAngle()) < STOP_SNAPPING_ANGLE)
                {
                    isStopSnapping = true;
                    break;
                }
            }

            if (isStopSnapping)
            {
                break;
            }
            // Until then the ring turns by lastDragValue each frame, so the snap speed equals that
            // step.
            Drag(true);
            yield return null;
        }

        FixPosition(snappingPage);
        if (onFrontContent != null)
        {
            onFrontContent();
        }
        isSnapping = false;
    }

    private int GetPageByLastDragValue(float lastDragValue_p)
    {
        // Only contents on the side the ring turns toward are searched: a negative step skips
        // those with x below 0, a positive one those above 0, and a zero step checks all. The
        // lowest Y wins, and if no content qualifies, tmpIndex keeps what an earlier search left.
        tmpMinY = 9999999.0f;
        for (int i = 0; i < contents.Count; i++)
        {
            if (lastDragValue_p < 0.0f)
            {
                if (contents[i].GetX() < 0.0f)
                {
                    continue;
                }
            }
            else if (lastDragValue_p > 0.0f)
            {
                if (contents[i].GetX() > 0.0f)
                {
                    continue;
                }
            }

            tmpNowY = contents[i].GetY();
            if (tmpNowY < tmpMinY)
            {
                tmpMinY = tmpNowY;
                tmpIndex = i;
            }
        }
        return (tmpIndex);
    }

    private int GetPageByPos()
    {
        // The content lowest on screen counts as the current page, and ties keep the earlier
        // index.
        tmpMinY = 9999999.0f;
        for (int i = 0; i < contents.Count; i++)
        {
            tmpNowY = contents[i].GetY();
            if (tmpNowY < tmpMinY)
            {
                tmpMinY = tmpNowY;
                tmpIndex = i;
            }
        }
        return (tmpIndex);
    }

    private int GetIndexByPage(int index_p, int page_p)
    {
        // Counts how many slots a content sits after the page, with wrapping; with 5 contents and
        // page 3, content 1 gets 3, content 4 gets 1 and the page itself gets 0.
        if (index_p < page_p)
        {
            return contents.Count + (index_p - page_p);
        }
        return index_p - page_p;
    }

    public void ScrollToPage(int targetPage_p)
    {
        base.StopCoroutine("SnappingProcess");
        base.StopCoroutine("AutoSpinProcess");
        int currentPage = GetPageByPos();

        // The direction comes from the x positions: a target to the right of the current page
        // turns the ring with a negative step.
        if (contents[targetPage_p].GetX() > contents[currentPage].GetX())
        {
            lastDragValue = -SCROLL_TO_PAGE_DRAG_VALUE;
        }
        else
        {
            lastDragValue = +SCROLL_TO_PAGE_DRAG_VALUE;
        }

        Snapping(targetPage_p);
    }

    public void ForcedSnapping()
    {
        // The step is set to 5 in its current direction, with zero counted as positive, before
        // snapping to the content now lowest on screen.
        if (lastDragValue < 0.0f)
        {
            lastDragValue = -SCROLL_TO_PAGE_DRAG_VALUE;
        }
        else
        {
            lastDragValue = SCROLL_TO_PAGE_DRAG_VALUE;
        }

        Snapping(GetPageByPos());
    }

    private void FixPosition(int page_p, bool isInit_p = false)
    {
        nowPage = page_p;
        base.StopCoroutine("SnappingProcess");
        base.StopCoroutine("AutoSpinProcess");
        // Every content goes to its exact slot with the page at 0, after any running spin or snap
        // has been stopped.
        for (int i = 0; i < contents.Count; i++)
        {
            tmpAngle = angleOfArc * GetIndexByPage(i, page_p);
            contents[i].SetAngle(tmpAngle);
            contents[i].SetX(GetCircleX(tmpAngle));
            contents[i].SetY(GetCircleY(tmpAngle));
            contents[i].SetScale(GetCircleScale(tmpAngle));
            contents[i].RenderPos();
        }

        // Init suppresses this callback, and every later settle, whether from snapping or a still
        // release, fires it.
        if (isInit_p == false && onCompleteScroll != null)
        {
            onCompleteScroll();
        }
    }

    #endregion 함수
}
