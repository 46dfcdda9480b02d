/*
 * Controls the runner character. It plays run, jump, hit and idle animator states, and swaps
 * between gold and normal materials based on the ValreZaIsGold preference. It also turns trigger
 * contacts reported by the foot collider into OnCollisions events that carry the touched object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class CharacterCollisionEventArgs : EventArgs
{
	public CharacterCollisionEventArgs(GameObject go)
	{
		this.go = go;
	}

	public GameObject go { get; set;}
}

public class CharacterManager : MonoBehaviour 
{
	public Animator animator;
	public Material MCharacter;
	public Material MMouth;
	public Material MTongue;
	public Material MEyes;

	public SkinnedMeshRenderer characterRenderer;


	public Material MMedalLace;
	public SkinnedMeshRenderer medalLaceRenderer;

	public ParticleSystem characterParticles;

	protected Vector3 initPos;

	public event EventHandler<CharacterCollisionEventArgs> OnCollisions;

	void Start()
	{
		initPos = transform.position;
		ActivateGold ();
	}

	public void StartGame()
	{
		ActivateGold ();
		animator.Play ("Run");
		animator.SetBool ("run", true);
	}

	public void Collide(Collider coll)
	{
		// With no subscribers the event field is null, so the check skips raising it.
		if (OnCollisions != null) {
			CharacterCollisionEventArgs args = new CharacterCollisionEventArgs(coll.gameObject);
			OnCollisions(this, args);
		}
	}
	public Text debugText;
	public float Jump()
	{
		animator.Play ("Jump");

		// Returns the length of the first clip reported on layer 0, giving callers a duration for
		// the jump.
		return animator.GetCurrentAnimatorClipInfo (0) [0].clip.length;
	}

	void OnAnimatorMove()
	{
	}

	public void PauseCharacter()
	{
		animator.Play ("Idle");
		animator.SetTrigger ("restart");
		animator.SetBool ("run", false);
	}

	public void Death()
	{
		animator.Play ("Hit");
		animator.SetBool ("run", false);
	}

	public void Restart()
	{
		animator.Play ("Idle");
		animator.SetBool ("run", false);
	}

	public void ActivateGold()
	{
		// Only a stored value of 1 means gold; a missing key reads as 0.
		if (PlayerPrefs.GetInt ("ValreZaIsGold", 0) == 1) {
			ActivateGold (true);
		} else {
			ActivateGold (false);
		}
	}

	public void ActivateGold(bool g)
	{
		if (g) {
			// Array order maps to the mesh's submeshes, so only the first slot turns gold while
			// eyes, mouth and tongue keep their materials.
			characterRenderer.materials = new Material[]{ MainManager.goldMaterial, MEyes, MMouth, MTongue };
			medalLaceRenderer.material = MainManager.goldMaterial;

		} else if (medalLaceRenderer.material.name.StartsWith ("M_MedalsRed") != MMedalLace) {
			// The particles play when the character switches back to its normal materials.
			characterParticles.Play ();
			characterRenderer.materials = new Material[]{ MCharacter, MEyes, MMouth, MTongue };
			medalLaceRenderer.material = MMedalLace;

		}
	}
}
