/*
 * Creates an active copy of a randomly chosen prefab and counts spawns, and destroys every object
 * tagged Obstacle on request.
 */
using UnityEngine;

public class ObstaclesManager : MonoBehaviour
{
	public GameObject[] obstacles;
	public Transform obstacleEnd;

	protected int numOfObstacles;

	public static float obstacleMovementTime = 5;

	public void ObstaclePlay()
	{
		// randomly choose an obstacle
		int num = Random.Range(0, obstacles.Length);
		// Random.Range with int bounds excludes the maximum, so four prefabs give num from 0 to 3.
		GameObject obstaclePrefab = Instantiate<GameObject> (obstacles [num]);

		obstaclePrefab.SetActive (true);

		numOfObstacles++;
	}

	public void DestroyAllObstacles()
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Obstacle");

		foreach (GameObject obj in objects) 
		{
			Destroy (obj);
		}
	}
}
