/*
 * A click on this object requests a screenshot through the game controller and enters
 * WIN_CAMERA_2.
 */
using UnityEngine;

public class Camera1Controller : MonoBehaviour
{
	public GameController gameController;

	// Use this for initialization
	void Start ()
	{
	
	}

	void OnMouseDown()
	{
		gameController.GetPicture();

		gameController.SetCurrentState(GameController.GameState.WIN_CAMERA_2);
	}
}
