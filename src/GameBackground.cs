using UnityEngine;

/// <summary>
/// The picture behind a stage, in layers from the farthest to the nearest. Scrolling, it stays
/// with the camera while each layer slides back by its share of the camera's way (the nearest
/// keeps to the field) and wraps every LAYER_WIDTH. scaleY is how tall it is drawn against its
/// width.
/// </summary>
public class GameBackground : MonoBehaviour
{
	public const float LAYER_WIDTH = 80f;

	public float scaleY = 1f;
	public Renderer[] layers;

	private bool isScrolling;

	public void Init(bool isScrolling_p)
	{
		isScrolling = isScrolling_p;
	}

	public void SetMaterial(Material material_p)
	{
		for (int i = 0; i < layers.Length; ++i)
		{
			layers[i].sharedMaterial = material_p;
		}
	}

	public void Refresh(float cameraX_p)
	{
		if (isScrolling == false)
		{
			return;
		}
		transform.localPosition = new Vector3(cameraX_p, transform.localPosition.y, transform.localPosition.z);
		for (int i = 0; i < layers.Length; ++i)
		{
			layers[i].transform.localPosition = new Vector3(-(cameraX_p * (i + 1) / layers.Length) % LAYER_WIDTH, 0f, layers.Length - i);
		}
	}
}
