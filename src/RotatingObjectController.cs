using UnityEngine;

public class RotatingObjectController : MonoBehaviour 
{
	public Vector3 direction;

	public float rotationVelocity = 25;

	// Update is called once per frame
	void Update () 
	{
		// direction scales the spin on each axis; for example, (0,1,0) at 25 turns 25 degrees per
		// second about y.
		float rotate = Time.deltaTime * rotationVelocity;

		transform.Rotate(direction * rotate);
	}
}
