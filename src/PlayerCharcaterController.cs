using UnityEngine;

/// <summary>
/// Drives the runner's animator and sounds, and reports whether the AR target is tracked.
/// </summary>
public class PlayerCharcaterController : MonoBehaviour
{
	protected Animator animator;
	protected Renderer[] rendererComponents;

	public float DirectionDampTime = .25f;
	public bool ApplyGravity = true;
	public float runSpeed = 1.0f;

	// Use this for initialization
	void Start()
	{
		// Cache all Renderer Components
		rendererComponents = GetComponentsInChildren<Renderer>(true);

		// Cache the animator
		animator = GetComponent<Animator>();

		// Set up the references for animator based fsm
		if (animator.layerCount >= 2)
		{
			// When a second layer exists, it is given full weight.
			animator.SetLayerWeight(1, 1);
		}

		// Speed 0 keeps the character standing until StartRunningAnimation.
		animator.SetFloat("Speed", 0f);
	}

	// Update is called once per frame
	void Update()
	{
		// While the target is lost, the run and jump sounds stop and input is ignored.
		if (!IsTracked())
		{
			AudioController.Stop("Run");
			AudioController.Stop("Jump");
			return;
		}

		if (animator)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Run"))
			{
				if (!AudioController.IsPlaying("Run") && !AudioController.IsPlaying("Jump"))
					AudioController.Play("Run");

				// A Fire1 press or exactly one touch as it begins triggers the dive; two or more fingers
				// do not.
				if (Input.GetButtonDown("Fire1") || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began))
				{

					animator.SetBool("Dive", true);
					AudioController.Play("Jump");

					AudioController.Stop("Run");
				}

			}

			else
			{
				// The dive flag is cleared once the Run state is left, so each tap gives at most
				// one dive.
				animator.SetBool("Dive", false);

				if (AudioController.IsPlaying("Run"))
					AudioController.Stop("Run");
			}
		}
	}

	public bool IsTracked()
	{
		// Tracking is read from whether the first renderer found in Start is enabled, so at least
		// one renderer is needed.
		return rendererComponents[0].enabled;
	}

	public void StartRunningAnimation()
	{
		if (animator)
			animator.SetFloat("Speed", runSpeed);
	}

	public void StopRunningAnimation()
	{
		if (animator)
		{
			animator.SetFloat("Speed", 0f);
			AudioController.Stop("Run");
		}
	}

	public bool IsRunningHitAnimation()
	{
		// Reads the Jump animator parameter; HideHitAnimation clears that same parameter.
		return animator.GetBool("Jump");
	}

	public void HideHitAnimation()
	{
		if (animator)
			animator.SetBool("Jump", false);
	}

	public void ShowHitAnimation()
	{
		if (animator)
		{
			animator.Play("Jump");
			AudioController.Play ("Pain");
		}
	}
}
