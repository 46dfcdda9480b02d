/*
 * Spawns a random bonus prefab on request, and bursts of five stars 0.5 s apart either on demand
 * or automatically while ValreZaIsGold is 1. isAddingStars keeps only one burst running at a time.
 */
using UnityEngine;
using System.Collections;

public class BonusManager : MonoBehaviour 
{
	public GameObject[] bonus;
	public GameObject star;

	protected bool isAddingStars = false;

	public void BonusPlay()
	{
		// Int Range excludes bonus.Length, so every drawn index is inside the array.
		int r = UnityEngine.Random.Range (0, bonus.Length);
		GameObject b = Instantiate (bonus[r]);
		b.SetActive (true);
	}

	public void StarsPlay()
	{
		if (!isAddingStars) {
			isAddingStars = true;
			StartCoroutine (StarsPlaying ());
		}
	}

	private IEnumerator StarsPlaying()
	{
		for (int i = 0; i< 5; i++) {
			
			if (!MainManager.isPlaying) {
				isAddingStars = false;
				yield break;
			}
			GameObject st = Instantiate (star, new Vector3(2.5f, -6.0f, -30.0f), Quaternion.identity);
			st.SetActive (true);
		
			yield return new WaitForSeconds (0.5f);
		}
		isAddingStars = false;
	}

	public void DestroyAllBonus()
	{
		foreach (GameObject gridGo in GameObject.FindGameObjectsWithTag ("Bonus")) {
			Destroy (gridGo);
		}
	}

	void Update()
	{
		if (MainManager.isPlaying) {
			if (PlayerPrefs.GetInt ("ValreZaIsGold", 0) == 1) {
				// Rounding makes this true for about a second around each multiple of 15 s; for
				// example, 29.6 rounds to 30. A burst lasts about 2.5 s, so one window starts only
				// one burst.
				if (Mathf.RoundToInt (Time.realtimeSinceStartup) % 15 == 0) {
					if (!isAddingStars) {
						isAddingStars = true;
						StartCoroutine (StarsPlaying ());
					}
				}
			}
		}
	}
}
