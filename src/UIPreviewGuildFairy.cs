using UnityEngine;

/// <summary>
/// One fairy of the fairy tab's carousel: its model, loaded by name, with a mirror image under it.
/// The fairy nearer the front of the circle draws over the others and the ones turned away are
/// blurred.
/// </summary>
[RequireComponent(typeof(UICircleScrollContent))]
public class UIPreviewGuildFairy : MonoBehaviour
{
	private const string ANIMATION_IDLE = "idle";
	private const string ANIMATION_SELECT = "select";

	public Transform modelRoot;
	public Transform reflectRoot;

	private string modelName;
	private CharacterAnimation model;
	private CharacterAnimation reflect;

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void LoadPreview(string modelName_p)
	{
		if (modelName == modelName_p)
			return;

		modelName = modelName_p;
		if (model != null)
		{
			Destroy(model.gameObject);
			Destroy(reflect.gameObject);
		}
		model = LoadModel(modelRoot);
		reflect = LoadModel(reflectRoot);
	}

	private CharacterAnimation LoadModel(Transform parent_p)
	{
		CharacterAnimation character = ResourceManager.instance.GetCharacterAnimation(modelName);
		character.transform.parent = parent_p;
		character.transform.localPosition = Vector3.zero;
		character.transform.localScale = Vector3.one;
		character.StartAnimation(ANIMATION_IDLE);
		return character;
	}

	/// <summary>
	/// The circle scroll scales the fairies by their nearness to the front.
	/// </summary>
	public void SetSortingOrder()
	{
		int order = Mathf.RoundToInt(transform.localScale.x * 100.0f);
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			renderer.sortingOrder = order;
	}

	/// <summary>
	/// The mirror image sits upside down at (x_p, y_p) from the model, alpha_p opaque.
	/// </summary>
	public void SetReflect(float x_p, float y_p, float alpha_p)
	{
		reflectRoot.localPosition = new Vector3(x_p, y_p, 0.0f);
		reflectRoot.localScale = new Vector3(1.0f, -1.0f, 1.0f);
		foreach (Renderer renderer in reflectRoot.GetComponentsInChildren<Renderer>(true))
			renderer.material.color = new Color(1.0f, 1.0f, 1.0f, alpha_p);
	}

	/// <summary>
	/// angle_p is the circle scroll's GetAngle, -90 at the front: no blur there, full blur at the back.
	/// </summary>
	public void SetBlur(float angle_p)
	{
		float blur = Mathf.Abs(Mathf.DeltaAngle(-90.0f, angle_p)) / 180.0f;
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			renderer.material.SetFloat("_Blur", blur);
	}

	public void StartSelectAnimation()
	{
		model.StartAnimation(ANIMATION_SELECT, false);
	}

	/// <summary>
	/// The mirror image plays what the model plays, or idles.
	/// </summary>
	public void RefreshReflectAnimation(bool isIdle_p)
	{
		reflect.StartAnimation(isIdle_p ? ANIMATION_IDLE : model.GetLastAnimationName(), isIdle_p || model.GetNowSkelAni().loop);
	}
}
