/*
 * Creates active copies of spawnObject at its own position at random times while unpaused. It
 * starts paused, and Unpause schedules the first spawn.
 */
using UnityEngine;

public class SpawnerController : MonoBehaviour 
{
	public GameObject spawnObject;

	// Spawning time parameters
	private double triggerTime;

	public double timeQuantizationInterval = 0.5;
	public int randomRange = 5;
	public int minimumDistance = 5;

	public bool pause = true;

	// Use this for initialization
	void Start () 
	{
		Pause();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (pause == true)
			return;

		if (Time.time >= triggerTime) 
		{
			Spawn();
			
		    triggerTime = newRandomTimeInterval();
		}
	}

	void Spawn()
	{
		GameObject go = Instantiate(spawnObject, transform.position, Quaternion.identity);
		go.SetActive (true);
	}

	double newRandomTimeInterval()
	{
		// Returns now plus (round(random × randomRange) + minimumDistance) × the interval; with
		// the defaults 5, 5 and 0.5, a random value of 0.42 gives round(2.1) = 2, so the spawn
		// comes 3.5 s later.
		return (System.Math.Round(Random.value * randomRange) + minimumDistance) * timeQuantizationInterval + Time.time;
	}

	public void Pause()
	{
		pause = true;
	}

	public void Unpause()
	{
		triggerTime = newRandomTimeInterval();
		pause = false;
	}
}
