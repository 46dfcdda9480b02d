/*
 * Spins the object about its local y axis at rotationSpeed degrees per second, turning the
 * opposite way when reverse is true.
 */
using UnityEngine;

public class PowerUpRotation : MonoBehaviour 
{
	public bool reverse;

	public float rotationSpeed = 99f;



	// Update is called once per frame
	void Update ()
	{
		if (reverse)
			transform.Rotate(Vector3.up * Time.deltaTime * -rotationSpeed);

		else
			transform.Rotate(Vector3.up * Time.deltaTime * rotationSpeed);
	}

	public void SetRotationSpeed(float speed)
	{
		rotationSpeed = speed;
	}

	public void SetReverse(bool reverse)
	{
		this.reverse = reverse;
	}
}
