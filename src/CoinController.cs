/*
 * Slides the coin along its local x axis while spinning its mesh about y. Touching anything not
 * named Destroyer adds pointsPerCoin to the score, spawns an active copy of the explosion object,
 * plays the collect sound and destroys the coin.
 */
using UnityEngine;

public class CoinController : MonoBehaviour 
{
	public Transform coinMesh;
	public UIPointsController points;

	public GameObject coinExplosion;


	public float rotationVelocity = 25;
	public float translationVelocity = 1;
	public int pointsPerCoin = 100;

	/// <summary>
	/// Pause sets this to 0 and Unpause sets it to 1, so it stops or restores both movement and
	/// spin.
	/// </summary>
	private float pause = 1.0f;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		float move = Time.deltaTime * translationVelocity * pause;
		float rotate = Time.deltaTime * rotationVelocity * pause;

		coinMesh.Rotate(Vector3.up * rotate);
		transform.Translate(move, 0, 0);
	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.name != "Destroyer")
		{
			points.AddPoints(pointsPerCoin);

			GameObject go = Instantiate(coinExplosion, transform.position, Quaternion.identity);
			go.SetActive (true);

			AudioController.Play("CollectCoins");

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
