/*
 * Shows a longer data list in a vertical UIScrollView by recycling a fixed pool of child
 * UIContentBase rows. Init stores the data count and refresh callback, collects the rows and calls
 * Reposition. Reposition stacks the rows downward by the first row's collider height, sizes the
 * end sprites, places guide objects just outside the clip area, resets the indices and restarts
 * RefreshContentsProcess. That coroutine watches this object's y each frame and moves the row that
 * passed a guide to the opposite end through MoveDown or MoveUp. The pool slot indices wrap in
 * circular order, while the data indices slide by one per move, and the callback is told which
 * slot now shows which data row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIScrollView))]
public class UIRecycleScroll : MonoBehaviour 
{
    private UISprite sprFirstContent;
    /// <summary>
    /// Template for sprFirstContent; Reposition places it at the lowest point the content must
    /// reach, so its position sets how far down the scroll view can go.
    /// </summary>
    public UISprite sprLastContent;
    
    private GameObject objGuideTop;
    private GameObject objGuideBottom;

    /// <summary>
    /// itemIndex_p is the pool slot in uiContents and dataIndex_p is the data row that slot must
    /// now display.
    /// </summary>
    public delegate void OnRefreshContent(int itemIndex_p, int dataIndex_p);
    private UIScrollView uiScrollView;
    private UIPanel uiPanel;
    private List<UIContentBase> uiContents;
    private int dataCount;
    /// <summary>
    /// Row height read from the first row's BoxCollider; every row is placed at a multiple of it.
    /// </summary>
    private float contentSizeY;

    /// <summary>
    /// Data rows shown by the top and bottom pool slots; they always differ by uiContents.Count -
    /// 1.
    /// </summary>
    private int nowTopDataIndex;
    private int nowBottomDataIndex;
    /// <summary>
    /// Pool slots currently at the top and bottom; they wrap around the ends of uiContents.
    /// </summary>
    private int nowTopIndex;
    private int nowBottomIndex;
    
    private OnRefreshContent onRefreshContent;

	private void Awake () 
    {
       uiScrollView = GetComponent<UIScrollView>();
       uiPanel = GetComponent<UIPanel>();
	}
    
    // n개의 데이터가 UIContent형태로 refresh 되게 한다
    public void Init(int dataCount_p, OnRefreshContent onRefreshContent_p)
    {
        dataCount = dataCount_p;
        onRefreshContent = onRefreshContent_p;

        uiContents = GetContentsFromChild();
        Reposition(); // start call
    }

    /// <summary>
    /// Reposition reads z as width and w as height from this region, so call this before Init for a
    /// new size to take effect.
    /// </summary>
    public void RefreshClippingSize(float z_p, float w_p)
    {
        uiPanel.baseClipRegion = new Vector4(0, 0, z_p, w_p);
    }

    // 차일드에 달린 UIContent를 Get하자
    private List<UIContentBase> GetContentsFromChild()
    {
        List<UIContentBase> tempUIContents = new List<UIContentBase>();

        for (int i = 0; i < transform.childCount ; i++)
        {
            Transform childTrans = transform.GetChild(i);

            if(childTrans != null)
            {
                UIContentBase childComponent = childTrans.GetComponent<UIContentBase>();
                
                if (childComponent != null)
                {
                    tempUIContents.Add(childComponent);
                }
            }
        }

        return tempUIContents;
    }

    // 하나의 Content의 일정 사이즈를 얻어와야함.
    // 이것이 가능하려면 빅사이즈를 모든 UIContent들이 가지고 있어야함.
    private float GetColliderSizeY()
    {
        // On an empty pool or a missing collider this returns 0, which leaves every row stacked at
        // y 0.
        if (uiContents != null && uiContents.Count > 0)
        {
            BoxCollider bigCollider = uiContents[0].gameObject.GetComponent<BoxCollider>();
            
            if (bigCollider != null)
            {
                return bigCollider.size.y;
            }
            else
            {
                Debug.LogError("BoxCollider is NULL");
            }
        }
        else
        {
            Debug.LogError("uiContents is NULL. 꼭 UIContentBase를 상속받아 사용해 주세요.");
        }

        return 0;
    }

    private void Reposition()
    {
        contentSizeY = GetColliderSizeY();

        for (int i = 0; i < uiContents.Count ; i++)
        {
             // With a height of 100, slot 3 is placed at y -300.
             uiContents[i].transform.localPosition = new Vector3(0,  contentSizeY * -i, 0); // 밑 방향으로 데이터 쌓기.
             uiContents[i].gameObject.name = "UIContent: " + i;

             // Slots beyond the data are hidden; with 8 slots and 5 rows, slots 5 to 7 are
             // inactive and get no callback.
             if (i < dataCount)
             {
                 uiContents[i].gameObject.SetActive(true);

                 if (onRefreshContent != null)
                 {
                     onRefreshContent(i, i);
                 }
             }
             else
             {
                 uiContents[i].gameObject.SetActive(false);
             }
        }
       
        // Created once as a copy of sprLastContent at y 0, so the content always spans from the
        // top row down to sprLastContent.
        if (sprFirstContent == null)
        {
            sprFirstContent = Instantiate(sprLastContent) as UISprite;
            sprFirstContent.name = "sprFirst";
            sprFirstContent.transform.parent = transform;
            sprFirstContent.transform.localPosition = Vector3.zero;
            sprFirstContent.transform.localScale = Vector3.one;

            sprFirstContent.width = Mathf.FloorToInt(uiPanel.baseClipRegion.z);
            sprFirstContent.height = Mathf.FloorToInt(contentSizeY);
        }

        // 마지막 컨텐츠의 사이즈를 클리핑 너비와 컨텐츠 높이에 맞춰준다
        sprLastContent.width = Mathf.FloorToInt(uiPanel.baseClipRegion.z);
        sprLastContent.height = Mathf.FloorToInt(contentSizeY);

        float fScrollExposeHeight = uiPanel.baseClipRegion.w;
        float fDataContentTotalHeight = -(dataCount - 1) * contentSizeY;
        // comparatedData is the y at which a row would sit if the content were exactly as tall as
        // the clip area.
        float comparatedData = contentSizeY - fScrollExposeHeight;

        // The lower of the two wins. Clip 400, row 100, 10 rows: -900 is below -300, so the sprite
        // goes to -900; with 2 rows, -100 is above -300, so it goes to -300 and a short list still
        // fills the view.
        if (comparatedData > fDataContentTotalHeight)
        {
            sprLastContent.transform.localPosition = new Vector3(0, fDataContentTotalHeight, 0); 
        }
        else
        {
            sprLastContent.transform.localPosition = new Vector3(0, comparatedData, 0);
        }
        // Recomputes the scroll bounds after the sprites moved.
        uiScrollView.ResetPosition();

        // 가이드 Trigger의 위치 잡기
        if (objGuideTop == null)
        {
            // Parented to this object's parent, so the guides stay put while this object moves
            // during scrolling.
            objGuideTop = new GameObject("objGuideTop");
            objGuideTop.transform.parent = transform.parent;
            objGuideTop.transform.localPosition = Vector3.zero;
        }

        if (objGuideBottom == null)
        {
            objGuideBottom = new GameObject("objGuideBottom");
            objGuideBottom.transform.parent = transform.parent;
            objGuideBottom.transform.localPosition = Vector3.zero;
        }

        // One row beyond each clip edge; with y 0, clip height 400 and row 100, the top guide is
        // at 300 and the bottom guide at -300.
        objGuideTop.transform.localPosition = new Vector3(0, transform.localPosition.y + fScrollExposeHeight * 0.5f + contentSizeY, 0);
        objGuideBottom.transform.localPosition = new Vector3(0, transform.localPosition.y - fScrollExposeHeight * 0.5f - contentSizeY, 0);

        nowTopDataIndex = 0;
        nowBottomDataIndex = uiContents.Count - 1;

        nowTopIndex = 0;
        nowBottomIndex = uiContents.Count - 1;

        // Stopping by name first keeps a repeated Init from running two loops; this works only
        // because the coroutine is started by name as well.
        StopCoroutine("RefreshContentsProcess");
        StartCoroutine("RefreshContentsProcess");
    }

    private IEnumerator RefreshContentsProcess()
    {
        // Guide world positions are read once, when the coroutine starts.
        float _guideTopY = objGuideTop.transform.position.y;
        float _guideBottomY = objGuideBottom.transform.position.y;
        float _lastScrollY = gameObject.transform.localPosition.y;

        while (true)
        {
            float _nowScrollY = gameObject.transform.localPosition.y;

            // Only frames where the y changed do anything, and at most one row is recycled per
            // frame.
            if(_lastScrollY != _nowScrollY)
            {
                bool bScrollUp = true;

                // A rising y means the content moves up, so only the top row can leave through the
                // top guide.
                if(_lastScrollY > _nowScrollY)
                {
                    bScrollUp = false;
                }

                _lastScrollY = _nowScrollY;

                if(bScrollUp)
                {
                    try
                    {
                        if (uiContents[nowTopIndex].gameObject.transform.position.y >= _guideTopY)
                        {
                            MoveDown(nowTopIndex);
                        }
                    }
                    catch
                    {
                        Debug.LogError(nowTopIndex);
                    }
                }
                else
                {
                    try
                    {
                        if (uiContents[nowBottomIndex].gameObject.transform.position.y <= _guideBottomY)
                        {
                            MoveUp(nowBottomIndex);
                        }
                    }
                    catch
                    {
                        Debug.LogError(nowBottomIndex);
                    }
                }
            }

            yield return null;
        }
    }

    // 맨 아래에 있는 컨텐츠가 맨 위로 이동 하는 컨텐츠
    private void MoveUp(int itemIndex_p)
    {
        // Does nothing once data row 0 is already at the top. Example with 5 slots: MoveUp(0)
        // makes slot 0 the top and wraps the bottom to slot 4.
        if (nowTopDataIndex > 0)
        {
            nowTopDataIndex--;
            nowBottomDataIndex--;

            nowTopIndex = itemIndex_p;
            nowBottomIndex = itemIndex_p - 1;

            if (nowBottomIndex < 0)
            {
                nowBottomIndex = uiContents.Count - 1;
            }

            Vector3 newPosition = uiContents[itemIndex_p].transform.localPosition;
            // The row is placed exactly one row above the previous top, at -nowTopDataIndex *
            // contentSizeY.
            newPosition.y = -nowTopDataIndex * contentSizeY;
            uiContents[itemIndex_p].transform.localPosition = newPosition;

            if (onRefreshContent != null)
            {
                // 컨텐츠가 움직인 인덱스는 top의 인덱스이다 갱신시키자.
                onRefreshContent(itemIndex_p, nowTopDataIndex);
            }
        }
    }

    // 맨 위에 있던 컨텐츠가 맨 아래로 이동 하는 컨텐츠
    private void MoveDown(int itemIndex_p)
    {
        // Does nothing once the last data row is already showing. Example with 5 slots:
        // MoveDown(4) makes slot 4 the bottom and wraps the top to slot 0.
        if (nowBottomDataIndex < dataCount - 1)
        {
            nowTopDataIndex++;
            nowBottomDataIndex++;

            nowTopIndex = itemIndex_p + 1;
            if (nowTopIndex > uiContents.Count - 1)
            {
                nowTopIndex = 0;
            }
            nowBottomIndex = itemIndex_p;

            Vector3 newPosition = uiContents[itemIndex_p].transform.localPosition;
            newPosition.y = -nowBottomDataIndex * contentSizeY;
            uiContents[itemIndex_p].transform.localPosition = newPosition;

            if (onRefreshContent != null)
            {
                // 컨텐츠가 움직인 인덱스는 bottom의 인덱스이다 갱신시키자.
                onRefreshContent(itemIndex_p, nowBottomDataIndex);
            }
        }
    }
}
