/*
 * Passes every trigger entry on this collider to the character manager's Collide.
 */
using UnityEngine;
using DG.Tweening;

public class CharacterFootCollider : MonoBehaviour 
{
	public CharacterManager cm;

	void OnTriggerEnter(Collider coll)
	{
		cm.Collide (coll);
	}

	void OnTriggerExit(Collider coll)
	{

	}
}
