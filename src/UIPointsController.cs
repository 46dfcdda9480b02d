using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Score shown on a UI Text; GameController reads points directly for the win check.
/// </summary>
public class UIPointsController : MonoBehaviour 
{
	public int points;
	private Text mesh;
	
	// Use this for initialization
	void Start () 
	{
		mesh = GetComponent<Text>();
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
