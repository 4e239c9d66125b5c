using UnityEngine;

/// <summary>
/// Shows a ring of particles only on the arc from startAngle to endAngle (degrees, -180 to 180):
/// Refresh hands the arc to the particles' shader.
/// </summary>
public class ParticleClipper : MonoBehaviour
{
	public float startAngle;
	public float endAngle;
	public Renderer[] particleRenderers;

	private MaterialPropertyBlock mpb = new MaterialPropertyBlock();

	public void Refresh()
	{
		for (int i = 0; i < particleRenderers.Length; ++i)
		{
			particleRenderers[i].GetPropertyBlock(mpb);
			mpb.SetFloat("_StartAngle", startAngle);
			mpb.SetFloat("_EndAngle", endAngle);
			particleRenderers[i].SetPropertyBlock(mpb);
		}
	}
}
