/*
 * Moves a fence piece toward the end depth at the shared speed and hides it whenever play stops.
 * On reaching ObstaclesEndPoint it destroys itself and raises OnFenceItemDestroyed with its side,
 * so listeners know which side lost a piece.
 */
using UnityEngine;
using System;

public class FenceItemEventArgs: EventArgs
{
	public FenceItemEventArgs(bool left)
	{
		this.left = left;
	}

	public bool left { get; set;}
}

public class FenceItem : MonoBehaviour 
{	
	public Transform end;
	public bool isLeft;

	protected Vector3 endPos;
	protected Renderer rend;

	public event EventHandler<FenceItemEventArgs> OnFenceItemDestroyed;

	void Start()
	{
		rend = gameObject.GetComponent<Renderer> ();
		endPos = new Vector3 (transform.position.x, transform.position.y, end.position.z);
	}

	void EndFence()
	{
		// Unity performs Destroy at the end of the frame, so the event raised next still hands
		// listeners a live sender.
		Destroy (gameObject);
		if (OnFenceItemDestroyed != null) {
			FenceItemEventArgs args = new FenceItemEventArgs(isLeft);
			OnFenceItemDestroyed(this, args);
		}
	}

	void Update()
	{
		if (MainManager.isPlaying) {
			if (MainManager.numberTranslationVelocity > 1.0f) {
				float distCovered = Time.deltaTime * MainManager.numberTranslationVelocity;
				transform.position = Vector3.MoveTowards (transform.position, endPos, distCovered);
			}
		}

		// This is set every frame, so pausing hides fences and resuming shows them again.
		rend.enabled = MainManager.isPlaying;
	}


	void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.name == "ObstaclesEndPoint") {
			EndFence ();
		}
	}
}
