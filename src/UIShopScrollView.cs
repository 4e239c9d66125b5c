/*
 * Runs a horizontal, wrapping carousel over the active children, with pages spaced CHILD_INTERVAL
 * apart. Init lays the items out at 0, 600, 1200 and so on, and records those x values as fixed
 * slots. NGUI press and drag events move every item by the pointer's screen-fraction delta, and
 * items that pass either end are wrapped to the other side. On release, a slow or stale drag picks
 * a page by direction and snaps to it. A fast drag first coasts in AutoSpinProcess, then snaps.
 * SnappingProcess eases items into the slots for the chosen page, which is the item at x 0, then
 * calls onCompleteScroll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShopScrollView : MonoBehaviour 
{
    public delegate void OnCompleteScroll();
    public OnCompleteScroll onCompleteScroll;
   
    private const int CHILD_INTERVAL = 600;
    /// <summary>
    /// Used twice: as the window after the last drag in which a release counts as a flick, and as
    /// the snap duration per 100 units of distance.
    /// </summary>
    private const float FIX_POSITION_TIME = 0.1f;
    /// <summary>
    /// Scales a screen-width fraction into local units; dragging across a tenth of the screen moves
    /// items 100 units.
    /// </summary>
    private const float SENSIBILITY = 1000;

    private List<Transform> items;
    private int page = 0;
    /// <summary>
    /// Slot x values fixed by Init, where slot k is at CHILD_INTERVAL * k.
    /// </summary>
    private List<float> childPositions;

    private float _lastEventX = 0;
    private float _lastDragValue = 0;
    private float _lastDragTime = 0;

    public int curPage
    {
        get 
        {
            return page;
        }
    }
    
    private void OnDestroy()
    {
        onCompleteScroll = null;

        if(items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = null;
            }

            items.Clear();
        }
    }

    private void Start() 
    {
        // Only the handlers are registered here; Init must run before the first drag because Drag
        // iterates items.
        UIEventListener.Get(gameObject).onPress += OnPressDetector;
        UIEventListener.Get(gameObject).onDrag += OnDragDetector;
    }

    private void OnPressDetector(GameObject go_p, bool pressed_p)
    {
        Press(pressed_p);
    }

    private void OnDragDetector(GameObject go_p, Vector2 delta_p)
    {
        // The NGUI delta is ignored; Drag measures movement from UICamera.lastEventPosition
        // itself.
        Drag(false);
    }
    
    public void Init(OnCompleteScroll onCompleteScroll_p)
    {
        onCompleteScroll = onCompleteScroll_p;
        
        items = GetChildList();

        for (int i = 0; i < items.Count ; i++)
        {
            items[i].transform.localPosition = new Vector3(CHILD_INTERVAL * i, 0, 0);
        }

        childPositions = new List<float>();
        for (int i = 0; i < items.Count ; i++)
        {
            childPositions.Add(items[i].transform.localPosition.x);
        }

        page = 0;
    }

    // 차일드에 달린 Transform을 전부 받아 오는 메서드
    private List<Transform> GetChildList()
    {
        List<Transform> childTransforms = new List<Transform>();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform childTrans = transform.GetChild(i);

            // Inactive children are never laid out, moved or counted as pages.
            if (childTrans && childTrans.gameObject.activeSelf)
            {
                childTransforms.Add(childTrans);
            }
        }

        return childTransforms;
    }

    /// <summary>
    /// Gives the last pointer x as a fraction of the screen width, from 0 at the left to 1 at the
    /// right.
    /// </summary>
    private float GetLastEventScreenRateX()
    {
        return UICamera.lastEventPosition.x / Screen.width;
    }

    private void Press(bool pressed_p)
    {
        if(pressed_p)
        {
            _lastEventX = GetLastEventScreenRateX();
            // Zeroing here means a press released without any drag always snaps.
            _lastDragValue = 0;
            _lastDragTime = 0;

            StopCoroutine("AutoSpinProcess");
            StopCoroutine("SnappingProcess");
        }
        else
        {
            // A snap happens when the last delta is under 0.3 or the last drag is more than 0.1 s
            // old; otherwise the release coasts.
            if (MathDatas.Abs(_lastDragValue) < 0.3f || (Time.time - _lastDragTime > FIX_POSITION_TIME))
            {
                // A leftward or zero last drag picks the nearest item at or right of center; a
                // rightward drag picks the nearest item at or left of center.
                page = GetPageByDir(_lastDragValue <= 0);
                StartCoroutine("SnappingProcess");
            }
            else
            {
                StartCoroutine("AutoSpinProcess");
            }
        }
    }

    private void Drag(bool isAutoSpin_p = false)
    {
        float deltaX = 0;

        if(!isAutoSpin_p)
        {
            // Moving from 0.50 to 0.52 of the screen width gives a deltaX of 20.
            deltaX = (GetLastEventScreenRateX() - _lastEventX) * SENSIBILITY;
            _lastEventX = GetLastEventScreenRateX();
        }
        else
        {
            deltaX = _lastDragValue;
        }

        // Coasting reuses _lastDragValue as its speed and must not overwrite it or the drag time.
        if (!isAutoSpin_p)
        {
            _lastDragValue = deltaX;
            _lastDragTime = Time.time;
        }

        for (int i = 0; i < items.Count; i++)
        {
            // 기존값 갱신
            Vector3 curPos = items[i].transform.localPosition;
            // 좌표이동
            curPos.x += deltaX;
            
            // 화면밖의 아이템인 경우
            if (curPos.x < -1 * CHILD_INTERVAL * 2)
            {
                // 연산좌표 = 현재값 + 화면밖 거리
                float overX = curPos.x + CHILD_INTERVAL * 2;
                curPos.x = childPositions[items.Count - 2] + overX;
            }
            else if (curPos.x > CHILD_INTERVAL * (items.Count - 1) )
            {
                float overX = curPos.x - CHILD_INTERVAL * (items.Count - 1);
                curPos.x = -1 * CHILD_INTERVAL + overX;
            }
            
            items[i].transform.localPosition = curPos;
        }


    }

    /// <summary>
    /// Returns the index of the item nearest x 0, with ties going to the lower index.
    /// </summary>
    private int GetPageByPosition()
    {
        int minIndex = 0;
        float minLength= 9999999f;

        for (int i = 0; i < items.Count; i++)
        {
            float abx = MathDatas.Abs(items[i].transform.localPosition.x);

            if (abx < minLength)
            {
                minLength = abx;
                minIndex = i;
            }
        }

        return minIndex;
    }

    private int GetPageByDir(bool isClockwise_p)
    {
        int minIndex = 0;
        float minLen = 9999999f;

        for (int i = 0; i < items.Count; i++)
        {
            // true skips items left of center and false skips items right of center; an item at
            // exactly 0 qualifies either way, and if none qualifies the result is 0.
            if (isClockwise_p)
            {
                if (items[i].transform.localPosition.x < 0)
                {
                    continue;
                }
            }
            if (!isClockwise_p)
            {
                if (items[i].transform.localPosition.x > 0)
                {
                    continue;
                }
            }

            float abx = MathDatas.Abs(items[i].transform.localPosition.x);

            if (abx < minLen)
            {
                minLen = abx;
                minIndex = i;
            }
        }

        return minIndex;
    }

    private IEnumerator AutoSpinProcess()
    {
        // The deceleration sign is opposite to the current speed.
        float dragDecreaseValue = 1;

        if(_lastDragValue > 0)
        {
            dragDecreaseValue = -1;
        }

        while (true)
        {
            // Per-frame speed falls by 400 units per second above 50, by 100 above 30, and by 50
            // otherwise.
            if (MathDatas.Abs(_lastDragValue) > 50)
            {
                _lastDragValue = _lastDragValue + (dragDecreaseValue * Time.deltaTime * 400f);
            }
            else if (MathDatas.Abs(_lastDragValue) > 30)
            {
                _lastDragValue = _lastDragValue + (dragDecreaseValue * Time.deltaTime * 100f);
            }
            else
            {
                _lastDragValue = _lastDragValue + (dragDecreaseValue * Time.deltaTime * 50f);
            }


            bool isStop = false;

            // The coast stops when the speed crosses zero or drops under 30, so a release between
            // 0.3 and 30 stops on its first frame; the final Drag(true) then moves by 0.
            if (dragDecreaseValue > 0 && _lastDragValue > 0 || (dragDecreaseValue < 0 && _lastDragValue < 0) || (MathDatas.Abs(_lastDragValue) < 30))
            {
                isStop = true;
                _lastDragValue = 0;
            }
            
            Drag(true);

            if (isStop)
            {
                break;
            }
            
            yield return null;
        }

        // A negative decrease means the items were moving right, so the page is taken from items
        // at or left of center.
        if(dragDecreaseValue < 0)
        {
            page = GetPageByDir(false);
        }
        else
        {
            page = GetPageByDir(true);
        }
        
        StartCoroutine("SnappingProcess");
    }

    private IEnumerator SnappingProcess()
    {
        float _gap = MathDatas.Abs(items[page].transform.localPosition.x);
        // The duration grows with distance: a gap of 250 gives 0.1 * 2.5 = 0.25 s. A gap of 0
        // skips the animation but still fires the callback.
        float _totalSec = FIX_POSITION_TIME * (_gap * 0.01f);

        if(_totalSec > 0)
        {
            float _snappingStartTime = Time.time;
            float _snappingEndTime = _snappingStartTime + _totalSec;

            List<float> _startPosX = new List<float>();
            List<float> _destPosX = new List<float>();
            for (int i = 0; i < items.Count; i++)
            {
                _startPosX.Add(items[i].transform.localPosition.x);
                // Item i ends at the slot (i - page) wrapped by the count. With 4 items and page
                // 1, item 1 goes to x 0 and item 0 goes to 1800.
                _destPosX.Add(GetPosition(i,page));
            }

            while (Time.time <= _snappingEndTime)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    // Items travelling a full interval or more are wrapping across the carousel,
                    // so they jump straight to their slot instead of sliding through the view.
                    if (MathDatas.Abs(_destPosX[i] - _startPosX[i]) < CHILD_INTERVAL)
                    {
                        // Eases using the elapsed time, the start x, the total change and
                        // _totalSec.
                        float newX = MathDatas.easeOut((Time.time - _snappingStartTime), _startPosX[i], _destPosX[i] - _startPosX[i], 1, _totalSec);
                        items[i].transform.localPosition = new Vector3(newX, 0, 0);
                    }
                    else
                    {
                        items[i].transform.localPosition = new Vector3(_destPosX[i], 0, 0);
                    }
                }

                yield return null;
            }

            // The last frame of the loop can stop short of the end, so every item is set exactly
            // on its slot here.
            for (int i = 0; i < items.Count; i++)
            {
                items[i].transform.localPosition = new Vector3(_destPosX[i], 0, 0);
            }
        }

        if(onCompleteScroll!=null)
        {
            onCompleteScroll();
        }
    }

    private float GetPosition(int index_p , int page_p)
    {
        int cPage = GetIndexByPage(index_p,page_p);
        return childPositions[cPage];
    }

    private int GetIndexByPage(int index_p, int page_p)
    {
        // A negative difference wraps by the count; with 4 items, index 0 on page 1 maps to slot
        // 3.
        if (index_p - page_p < 0)
        {
            return items.Count + (index_p - page_p);
        }
        else
        {
            return (index_p - page_p);
        }
    }
}
