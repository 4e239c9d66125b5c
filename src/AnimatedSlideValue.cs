using UnityEngine;

/// <summary>
/// Lets an animation drive the progress bars on this object: each frame their value is set to
/// value.
/// </summary>
public class AnimatedSlideValue : MonoBehaviour
{
	public float value = 1f;

	void LateUpdate()
	{
		foreach (UIProgressBar bar in GetComponents<UIProgressBar>())
		{
			bar.value = value;
		}
	}
}
