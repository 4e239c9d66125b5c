using UnityEngine;

/// <summary>
/// One object on the camp carousel (a content of the UICircleScrollCamp it sits under): its model
/// in the costume worn with a mirror image under it, grey while locked, with a badge when its cards
/// are enough for the next step. Nearer (larger) previews draw above farther ones and are less
/// blurred. Touches on it turn the carousel; a tap brings it to the front.
/// </summary>
[RequireComponent(typeof(UICircleScrollContent))]
public class UIPreviewCamp : UIPreviewBase
{
	public const string SELECT_ANIMATION = "select";
	private const int ORDER_PER_SCALE = 100;

	public Transform reflectRoot;
	public GameObject objBadge;

	public int minOrder { get; private set; }
	public int maxOrder { get; private set; }

	private CharacterAnimation reflect;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		reflectRoot = null;
		objBadge = null;
		reflect = null;
	}

	private void Update()
	{
		if (charAni != null && charAni.GetLastAnimationName() == SELECT_ANIMATION && charAni.IsAniEndTime())
		{
			charAni.StartAnimation(IDLE_ANIMATION, true);
			reflect.StartAnimation(IDLE_ANIMATION, true);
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
		if (reflect == null || id != costumeId_p)
		{
			if (reflect != null)
			{
				Destroy(reflect.gameObject);
			}
			reflect = LoadModel(costumeId_p, reflectRoot);
		}
		LoadPreview(costumeId_p);
		reflect.StartAnimation(IDLE_ANIMATION, true);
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
	/// The mirror image plays what the model plays, or idles.
	/// </summary>
	public void RefreshReflectAnimation(bool isIdle_p)
	{
		if (reflect != null)
		{
			reflect.StartAnimation(isIdle_p ? IDLE_ANIMATION : charAni.GetLastAnimationName(), isIdle_p || charAni.GetNowSkelAni().loop);
		}
	}

	public void SetSortingOrder()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		minOrder = Mathf.RoundToInt(transform.localScale.x * ORDER_PER_SCALE);
		maxOrder = minOrder + Mathf.Max(0, renderers.Length - 1);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sortingOrder = minOrder + i;
		}
	}

	/// <summary>
	/// The mirror image sits upside down at (x_p, y_p) from the model, alpha_p opaque.
	/// </summary>
	public void SetReflect(float x_p, float y_p, float alpha_p)
	{
		reflectRoot.localPosition = new Vector3(x_p, y_p, 0f);
		reflectRoot.localScale = new Vector3(1f, -1f, 1f);
		foreach (Renderer renderer in reflectRoot.GetComponentsInChildren<Renderer>(true))
		{
			renderer.material.color = new Color(1f, 1f, 1f, alpha_p);
		}
	}

	/// <summary>
	/// angle_p is the place on the carousel's ellipse, -90 at the front: no blur there, full blur at
	/// the back.
	/// </summary>
	public void SetBlur(float angle_p)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.material.SetFloat("_Blur", Mathf.Abs(Mathf.DeltaAngle(angle_p, -90f)) / 180f);
		}
	}
}
