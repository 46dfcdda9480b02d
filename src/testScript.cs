/*
 * Pressing Space plays the Jump state. If Jump is already the current base-layer state, an upward
 * impulse of 5 is added to the rigidbody first.
 */
using UnityEngine;

public class testScript : MonoBehaviour 
{
	public Animator animator;

	public Rigidbody rigid;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			if (IsState("Jump"))
			{
				Debug.Log ("Add Force");
				rigid.AddForce(Vector3.up *  5 , ForceMode.Impulse);
			}

			animator.Play("Jump");

		}
	}

	bool IsState(string state)
	{
		if (animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer." + state))
			return true;
		return false;
	}
}
