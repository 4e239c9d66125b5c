/*
 * Every frame, in edit mode as well as play mode, copies the target's world X and Y into
 * per-renderer shader properties on the chosen renderer.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameInteractiveMotionObject : MonoBehaviour
{
    public GameObject targetObject;
    public Renderer   interactiveMotionRanderer;

    private MaterialPropertyBlock mpb;

	void Update () {
        if (mpb == null)
        {
            mpb = new MaterialPropertyBlock();
        }

        if (interactiveMotionRanderer != null && targetObject != null)
        {
            // Reading the current block first keeps any other per-renderer values already set on
            // this renderer.
            interactiveMotionRanderer.GetPropertyBlock(mpb);
            mpb.SetFloat("_TargetX",  targetObject.transform.position.x);
            mpb.SetFloat("_TargetY",  targetObject.transform.position.y);
            interactiveMotionRanderer.SetPropertyBlock(mpb);
        }
	}
}
