/*
 * Rolls the barrel along its local x axis with its mesh spinning about z, and plays the rolling
 * sound only while unpaused. Touching anything not named Destroyer freezes it, spawns an active
 * explosion copy, plays the break sound, sends the game controller to PLAY_TO_ENDING and destroys
 * the barrel.
 */
using UnityEngine;

public class EnemyBarrelController : MonoBehaviour 
{
	public Transform barrelMesh;
	
	public GameObject barrelExplosion;
		
	public GameController mainController;

	public float rotationVelocity = 25;
	public float translationVelocity = 1;

	private float pause = 1.0f;

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
		// IsPlaying is checked first, so the loop starts once and is not restarted every frame.
		if (pause == 0.0f)
			AudioController.Stop("RollingBarrel");

		else if (!AudioController.IsPlaying("RollingBarrel"))
			AudioController.Play("RollingBarrel");

		float move = Time.deltaTime * translationVelocity * pause;
		float rotate = Time.deltaTime * rotationVelocity * pause;

		barrelMesh.Rotate(Vector3.forward * rotate);
		transform.Translate(move, 0, 0);
	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.name != "Destroyer")
		{
			Pause();

			GameObject go = Instantiate(barrelExplosion, transform.position, Quaternion.identity);
			go.SetActive (true);

			AudioController.Play("BreakBarrel");

			mainController.SetCurrentState(GameController.GameState.PLAY_TO_ENDING);

			Destroy(gameObject);

		}
	}

	public void Pause()
	{
		pause = 0.0f;
	}

	public void Unpause()
	{
		pause = 1.0f;
	}
}
