/*
 * Drives single game parts in an empty scene through Host text commands and checks what each shows
 * or does afterwards: the score text, per-frame turning and scrolling, the jump on Space, and
 * showing and hiding the character as the target is tracked and lost. Each test starts from
 * Play.Empty or Play.Runner, which wipe PlayerPrefs and the captured log first, so counted log
 * lines start at zero.
 */
using UnityEngine;
using Vuforia;
using Xunit;

public class PartsTests
{
	[Fact]
	public void P1_PointsControllerShowsTheSum()
	{
		Host h = Play.Empty();
		GameObject go = new GameObject("Score");
		TextMesh text = go.AddComponent<TextMesh>();
		PointsController points = go.AddComponent<PointsController>();
		// The field is set before the first frame, so reading "0" after one short wait shows that
		// starting the component resets the total rather than showing 7.
		points.points = 7;
		h.Do("wait 0.05");
		Assert.Equal("0", text.text);
		// Additions accumulate, so 0 + 100 + 50 reads 150; SetPoints then replaces the total and
		// Reset returns it to 0.
		points.AddPoints(100);
		points.AddPoints(50);
		Assert.Equal("150", text.text);
		points.SetPoints(20);
		Assert.Equal("20", text.text);
		points.Reset();
		Assert.Equal("0", text.text);
	}

	[Fact]
	public void P2_TurningAndScrollingPartsMoveEachFrame()
	{
		Host h = Play.Empty();
		PowerUpRotation forward = new GameObject("PowerUp").AddComponent<PowerUpRotation>();
		PowerUpRotation back = new GameObject("InnerPowerUp").AddComponent<PowerUpRotation>();
		back.reverse = true;
		RotatingObjectController turning = new GameObject("Camera").AddComponent<RotatingObjectController>();
		turning.direction = Vector3.right;
		GameObject sky = new GameObject("Sky");
		sky.AddComponent<Renderer>().material = new Material();
		sky.AddComponent<ScrollingUVs_Layers>();
		Cartellone billboard = new GameObject("Cartellone").AddComponent<Cartellone>();
		// The billboard is expected to move along z at this velocity of 10 a second, hence its 6t
		// to 14t range; the finally block turns isPlaying back off so a failing wait cannot leave
		// it on for later tests.
		MainManager.isPlaying = true;
		MainManager.numberTranslationVelocity = 10;
		float start = Time.time;
		try
		{
			h.Do("wait 0.5");
		}
		finally
		{
			MainManager.isPlaying = false;
		}
		// Each moves by its rate for the game time that passed: half a second, or more when the
		// last frame was longer.
		float t = Time.time - start;
		// Each range is an expected rate plus or minus 40 percent: 60t to 140t centres on 100
		// degrees a second, so with t = 0.5 the forward part must be between 30 and 70 degrees,
		// and the reversed one wraps down from 360.
		Assert.InRange(forward.transform.eulerAngles.y, 60 * t, 140 * t);
		Assert.InRange(back.transform.eulerAngles.y, 360 - 140 * t, 360 - 60 * t);
		Assert.InRange(turning.transform.eulerAngles.x, 16 * t, 36 * t);
		Assert.InRange(sky.GetComponent<Renderer>().sharedMaterial.mainTextureOffset.x, 0.6f * t, 1.4f * t);
		Assert.InRange(billboard.transform.position.z, 6 * t, 14 * t);
	}

	[Fact]
	public void P3_SpaceJumpsAndSpaceInTheJumpPushesUp()
	{
		Host h = Play.Empty();
		testScript script = new GameObject("Tester").AddComponent<testScript>();
		script.animator = script.gameObject.AddComponent<Animator>();
		script.animator.AddState("Idle", new AnimationClip());
		script.animator.AddState("Jump", new AnimationClip());
		script.rigid = script.gameObject.AddComponent<Rigidbody>();
		// The first Space only switches the animator to Jump with no vertical speed; a second
		// Space while in Jump sets the y velocity to 5 and logs a single Add Force line.
		h.Do("wait 0.05", "key Space");
		Assert.True(script.animator.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
		Assert.Equal(0, script.rigid.velocity.y);
		h.Do("key Space");
		Assert.Equal(5, script.rigid.velocity.y);
		Assert.Equal(1, Play.Count("Add Force"));
	}

	[Fact]
	public void P4_VuforiaBehavioursAttachAndTheCylinderTargetShowsWhatStandsOnIt()
	{
		Host h = Play.Runner();
		GameObject ar = new GameObject("ARCamera");
		ar.AddComponent<BackgroundPlaneBehaviour>();
		ar.AddComponent<CloudRecoBehaviour>();
		// The added AR behaviours only have to attach; the scene's target is expected to be a
		// cylinder target.
		Assert.IsType<CylinderTargetBehaviour>(h.target);
		Renderer body = h.main.cm.characterRenderer;
		Collider foot = h.player.Find("FootCollider").GetComponent<Collider>();
		// The body renderer and foot collider stay off until the target is tracked and go off
		// again when it is lost, so without the target the character can neither be seen nor
		// collide.
		Assert.False(body.enabled || foot.enabled);
		h.Do("track");
		Assert.True(body.enabled && foot.enabled);
		h.Do("lose");
		Assert.False(body.enabled || foot.enabled);
	}
}
