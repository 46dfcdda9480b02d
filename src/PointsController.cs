using UnityEngine;

/// <summary>
/// Score shown on a 3D TextMesh. The mesh is fetched in Start, so calls made before Start fail.
/// </summary>
public class PointsController : MonoBehaviour 
{
	public int points;
	private TextMesh mesh;

	// Use this for initialization
	void Start () 
	{
		mesh = GetComponent<TextMesh>();
		Reset ();

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void AddPoints(int pts)
	{
		points += pts;
		mesh.text = points.ToString();
	}

	public void Reset()
	{
		SetPoints(0);
	}

	public void SetPoints(int p)
	{
		points = p;
		mesh.text = points.ToString();
	}
}
