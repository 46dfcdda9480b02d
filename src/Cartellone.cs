/*
 * Slides the object 60 units along +z at the shared game speed while playing, and destroys it on
 * touching the trigger named ObstaclesEndPoint.
 */
using UnityEngine;

public class Cartellone : MonoBehaviour
{
	protected Vector3 endPos;

	void Start()
	{
		endPos = new Vector3(transform.position.x, transform.position.y, transform.position.z + 60.0f);
	}

	void Update()
	{
		if (MainManager.isPlaying) {
		if (MainManager.numberTranslationVelocity > 1.0f) {
			float distCovered = Time.deltaTime * MainManager.numberTranslationVelocity;
			transform.position = Vector3.MoveTowards (transform.position, endPos, distCovered);
		}
		}

	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.name == "ObstaclesEndPoint") {
			Destroy (gameObject);
		}
	}
}
