using UnityEngine;

/// <summary>
/// One object on the camp carousel (a content of the UICircleScrollCamp it sits under): its model
/// in the costume worn, grey while locked, with a badge when its cards are enough for the next
/// step. Nearer (larger) previews draw above farther ones and are less blurred. Touches on it turn
/// the carousel; a tap brings it to the front.
/// </summary>
[RequireComponent(typeof(UICircleScrollContent))]
public class UIPreviewCamp : UIPreviewBase
{
	public const string SELECT_ANIMATION = "select";
	private const int ORDER_PER_SCALE = 100;

	public GameObject objBadge;

	public int minOrder { get; private set; }
	public int maxOrder { get; private set; }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		objBadge = null;
	}

	private void Update()
	{
		if (charAni != null && charAni.GetLastAnimationName() == SELECT_ANIMATION && charAni.IsAniEndTime())
		{
			charAni.StartAnimation(IDLE_ANIMATION, true);
		}
	}

	private UICircleScrollCamp GetScroll()
	{
		return transform.parent.GetComponent<UICircleScrollCamp>();
	}

	private void OnPress(bool isPressed_p)
	{
		GetScroll().Press(isPressed_p);
	}

	private void OnDrag(Vector2 delta_p)
	{
		GetScroll().Drag(false);
	}

	/// <summary>
	/// The carousel's pages are its active contents in child order.
	/// </summary>
	private void OnClick()
	{
		int page = 0;
		for (int i = 0; i < transform.GetSiblingIndex(); i++)
		{
			UICircleScrollContent content = transform.parent.GetChild(i).GetComponent<UICircleScrollContent>();
			if (content != null && content.gameObject.activeSelf && content.isSubContent == false)
			{
				page++;
			}
		}
		GetScroll().ScrollToPage(page);
	}

	public void LoadPreview(string costumeId_p, bool isOpen_p)
	{
		LoadPreview(costumeId_p);
		SetSaturation(isOpen_p == false, 1f);
		RefreshBadge();
	}

	public void RefreshBadge()
	{
		ObjectBaseData data = GameData.GetObjectData(id);
		objBadge.SetActive(data != null && data.IsCompleteLevelUp() == false && data.cardCount >= data.GetRequireCardCount());
	}

	public void DisableBadge()
	{
		objBadge.SetActive(false);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void StartSelectAnimation()
	{
		charAni.StartAnimation(SELECT_ANIMATION, false);
	}

	/// <summary>
	/// The previews out of the front go back to their idle loop, and their floor reflection with them.
	/// </summary>
	public void RefreshReflectAnimation(bool isIdle_p)
	{
		if (isIdle_p && charAni != null)
		{
			charAni.StartAnimation(IDLE_ANIMATION, true);
		}
	}

	public void SetSortingOrder()
	{
		Renderer[] renderers = GetRenderers();
		minOrder = Mathf.RoundToInt(transform.localScale.x * ORDER_PER_SCALE);
		maxOrder = minOrder + Mathf.Max(0, renderers.Length - 1);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sortingOrder = minOrder + i;
		}
	}

	/// <summary>
	/// The reflection on the floor: its offset from the model and its alpha.
	/// </summary>
	public void SetReflect(float x_p, float y_p, float alpha_p)
	{
		SetMaterialFloat("_ReflectX", x_p);
		SetMaterialFloat("_ReflectY", y_p);
		SetMaterialFloat("_ReflectAlpha", alpha_p);
	}

	/// <summary>
	/// angle_p is the place on the carousel's ellipse, -90 at the front: no blur there, full blur at
	/// the back.
	/// </summary>
	public void SetBlur(float angle_p)
	{
		SetMaterialFloat("_Blur", Mathf.Abs(Mathf.DeltaAngle(angle_p, -90f)) / 180f);
	}
}
