using UnityEngine;

public class DestroyerController : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Destroys anything that enters; it is switched on at round end and off when play starts.
	/// </summary>
	void OnTriggerEnter(Collider other) 
	{
		Destroy(other.gameObject);
	}
}
