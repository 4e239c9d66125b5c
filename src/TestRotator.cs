/*
 * Spins the object by the set degrees per second on each local axis.
 */
using UnityEngine;

public class TestRotator : MonoBehaviour
{
    public float rotateX;
    public float rotateY;
    public float rotateZ;

	void Update () {
        gameObject.transform.Rotate(rotateX*Time.deltaTime, rotateY*Time.deltaTime, rotateZ*Time.deltaTime);
	}
}
