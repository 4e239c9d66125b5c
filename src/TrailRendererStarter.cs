/*
 * On start, clears any trail points already recorded on this object's trail renderer.
 */
using UnityEngine;

public class TrailRendererStarter : MonoBehaviour
{
    private TrailRenderer trail_renderer;

	void Start () {
        trail_renderer = gameObject.GetComponent<TrailRenderer>();
        trail_renderer.Clear();
	}
}
