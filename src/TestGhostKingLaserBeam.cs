/*
 * Every frame pushes the distance, alpha distance and this object's world X and Y to each listed
 * renderer through one shared property block.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestGhostKingLaserBeam : MonoBehaviour
{
    public float alphaDistance;
    public float distance = 5.0f;
    public List<Renderer> particleRemderers = new List<Renderer>();
    private MaterialPropertyBlock mpb;

	void Update () {
        if (mpb == null)
        {
            mpb = new MaterialPropertyBlock();
        }

        if (particleRemderers.Count >0)
        {
            for (int i = 0; i < particleRemderers.Count; i++)
            {
                // Null entries in the list are skipped.
                if (particleRemderers[i] != null)
                {
                    // Loading each renderer's own block before writing keeps its other properties
                    // and replaces values left in the shared block by the previous renderer.
                    particleRemderers[i].GetPropertyBlock(mpb);
                    mpb.SetFloat("_Distance", distance);
                    mpb.SetFloat("_AlphaDistance", alphaDistance);
                    mpb.SetFloat("_WorldPosX", transform.position.x);
                    mpb.SetFloat("_WorldPosY", transform.position.y);
                    particleRemderers[i].SetPropertyBlock(mpb);
                }
            }

        }
	}
}
