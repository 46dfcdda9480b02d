/*
 * Drives the barrel game through a Host, feeding it scripted steps such as "track", "lose", "tap",
 * "hold", "click" and "wait". After each run it checks the game controller's state, which objects
 * Play.Shows reports, the points and how many times a sound line such as "Sound: Jump" was
 * counted. Most tests start from Playing, which brings a fresh game to PLAY. The states checked
 * run IDLE, READY, PLAY, then PAUSE while the target is lost, ENDING and END, or WIN, WIN_CAMERA
 * and WIN_CAMERA_2 after 500 points.
 */
using UnityEngine;
using Vuforia;
using Xunit;
using State = GameController.GameState;

public class BarrelTests
{
	/// <summary>
	/// Read afresh on each use, so barrels and coins destroyed since the last read drop out of the
	/// count.
	/// </summary>
	static EnemyBarrelController[] Barrels { get { return Object.FindObjectsOfType<EnemyBarrelController>(); } }
	static CoinController[] Coins { get { return Object.FindObjectsOfType<CoinController>(); } }

	/// <summary>
	/// Each step is followed by 0.1 s of play so the change it causes has a frame to land. The
	/// assert makes any test built on this fail here if the round does not start.
	/// </summary>
	static Host Playing()
	{
		Host h = Play.Barrels();
		h.Do("track", "wait 0.1", "tap", "wait 0.1");
		Assert.Equal(State.PLAY, h.game.current_state);
		return h;
	}

	[Fact]
	public void B1_IdleShowsInstructionsUntilTheTargetIsFound()
	{
		Host h = Play.Barrels();
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.focusMode);
		h.Do("wait 0.3");
		Assert.Equal(State.IDLE, h.game.current_state);
		Assert.True(Play.Shows("Instructions") && !Play.Shows("TapToStart"));
		h.Do("track", "wait 0.1");
		Assert.Equal(State.READY, h.game.current_state);
		Assert.True(Play.Shows("TapToStart") && !Play.Shows("Instructions"));
		// The main theme has started once by READY; B6 expects a second start after a pause.
		Assert.Equal(1, Play.Count("Sound: MainTheme (loop)"));
	}

	[Fact]
	public void B2_TrackingRulesOfTheStateMachine()
	{
		Host h = Play.Barrels();
		// A tap before the target is found is ignored. Losing the target in READY returns to IDLE,
		// and losing it in PLAY pauses. In PAUSE only finding the target again, not a tap, resumes
		// the round.
		h.Do("tap", "wait 0.1");
		Assert.Equal(State.IDLE, h.game.current_state);
		h.Do("track", "wait 0.1", "lose", "wait 0.1");
		Assert.Equal(State.IDLE, h.game.current_state);
		Assert.True(Play.Shows("Instructions") && !Play.Shows("TapToStart"));
		h.Do("track", "wait 0.1", "tap", "wait 0.1", "lose", "wait 0.1");
		Assert.Equal(State.PAUSE, h.game.current_state);
		h.Do("tap", "wait 0.1");
		Assert.Equal(State.PAUSE, h.game.current_state);
		h.Do("track", "wait 0.1");
		Assert.Equal(State.PLAY, h.game.current_state);
	}

	[Fact]
	public void B3_ATapStartsTheRound()
	{
		Host h = Playing();
		Assert.True(Play.Shows("PointsMessage") && !Play.Shows("TapToStart"));
		// The points start at 0 in the frame after their message shows.
		h.Do("wait 0.01");
		Assert.Equal("0", h.game.pointsController.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(1, Play.Count("Sound: GameLoop (loop)"));
		Assert.False(h.game.enemySpawner.pause || h.game.coinSpawner.pause || h.game.destroyerWall.gameObject.activeSelf);
		Assert.True(h.player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Run"));
	}

	[Fact]
	public void B4_BarrelsRollTowardThePlayerAndACoinAddsAHundred()
	{
		Host h = Playing();
		Assert.True(h.PlayUntil(() => Barrels.Length > 0, 4));
		EnemyBarrelController barrel = Barrels[0];
		// The barrel's x and its mesh's z angle are taken here, to show that in the next 0.3 s it
		// moves forward along x and its mesh turns.
		float x = barrel.transform.position.x, turn = barrel.barrelMesh.eulerAngles.z;
		h.Do("wait 0.3");
		Assert.True(barrel.transform.position.x > x && barrel.barrelMesh.eulerAngles.z != turn);
		Assert.True(Play.Count("Sound: RollingBarrel") > 0);

		// The first score is exactly 100, shown as the text "100".
		Assert.True(h.PlayUntil(() => h.game.pointsController.points > 0, 8, true));
		Assert.Equal(100, h.game.pointsController.points);
		Assert.Equal("100", h.game.pointsController.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(1, Play.Count("Sound: CollectCoins"));
		Assert.True(Play.Shows("CoinExplosion(Clone)"));
	}

	[Fact]
	public void B5_ADiveLetsABarrelRollUnder()
	{
		Host h = Playing();
		// A finger held on dives once, not again each time the run comes back.
		h.Do("hold 1.5");
		// Held for 1.5 s, the finger has made one jump sound; the tap below makes the second.
		Assert.Equal(1, Play.Count("Sound: Jump"));
		Assert.True(h.PlayUntil(() => Play.Ahead<EnemyBarrelController>(h, 1, 2, 0), 8));
		h.Do("tap");
		Assert.Equal(2, Play.Count("Sound: Jump"));
		Assert.True(h.PlayUntil(() => Play.Ahead<EnemyBarrelController>(h, -3, -0.8f, 0), 1.5f));
		Assert.Equal(State.PLAY, h.game.current_state);
	}

	[Fact]
	public void B6_LosingTheTargetPausesTheRoundAndFindingItResumes()
	{
		Host h = Playing();
		Assert.True(h.PlayUntil(() => Barrels.Length > 0 && Coins.Length > 0, 4));
		h.Do("lose", "wait 0.1");
		Assert.Equal(State.PAUSE, h.game.current_state);
		Assert.True(h.game.enemySpawner.pause && h.game.coinSpawner.pause && Play.Shows("Instructions"));
		// Two main-theme starts: one on reaching READY, one on pausing.
		Assert.Equal(2, Play.Count("Sound: MainTheme (loop)"));
		Assert.Equal(0, h.player.GetComponent<Animator>().GetFloat("Speed"));
		Vector3 barrel = Barrels[0].transform.position, coin = Coins[0].transform.position;
		// Exact equality: any movement at all during the second of pause fails the test.
		h.Do("wait 1");
		Assert.Equal(barrel.x, Barrels[0].transform.position.x);
		Assert.Equal(coin.x, Coins[0].transform.position.x);

		h.Do("track", "wait 0.2");
		Assert.Equal(State.PLAY, h.game.current_state);
		Assert.False(Play.Shows("Instructions"));
		Assert.True(Barrels[0].transform.position.x > barrel.x && Coins[0].transform.position.x > coin.x);
	}

	[Fact]
	public void B7_ABarrelEndsTheRoundWhenItsBreakIsOverAndATapGivesANewOne()
	{
		Host h = Playing();
		Assert.True(h.PlayUntil(() => h.game.current_state == State.ENDING, 10));
		Assert.Equal(1, Play.Count("Sound: BreakBarrel"));
		Assert.Equal(1, Play.Count("Sound: Pain"));
		// Another second later the round is still ENDING, not yet END.
		h.Do("wait 1");
		Assert.Equal(State.ENDING, h.game.current_state);
		// The frame after the one that finds the sound over shows the end.
		Assert.True(h.PlayUntil(() => h.game.current_state == State.END, 1));
		// The round ended below 500 points, and no barrel or coin is left. A tap then gives READY
		// with the points back at 0.
		Assert.True(h.game.pointsController.points < 500);
		Assert.True(Play.Shows("EndMessage"));
		Assert.Empty(Barrels);
		Assert.Empty(Coins);

		h.Do("tap", "wait 0.1");
		Assert.Equal(State.READY, h.game.current_state);
		Assert.Equal(0, h.game.pointsController.points);
		Assert.True(Play.Shows("TapToStart") && !Play.Shows("EndMessage"));
	}

	[Fact]
	public void B8_FiveHundredPointsWinAndThePictureIsTaken()
	{
		Host h = Playing();
		// Reaching 500 and entering WIN are waited for separately, with up to 10 s between them.
		Assert.True(h.PlayUntil(() => h.game.pointsController.points >= 500, 20, true));
		Assert.True(h.PlayUntil(() => h.game.current_state == State.WIN, 10));
		h.Do("wait 0.1");
		Assert.True(Play.Shows("WinMessage"));
		h.Do("tap", "wait 0.1");
		Assert.Equal(State.WIN_CAMERA, h.game.current_state);
		Assert.True(Play.Shows("Camera1Message") && !Play.Shows("WinMessage"));
		h.Do("click Camera", "wait 0.1");
		Assert.Equal(State.WIN_CAMERA_2, h.game.current_state);
		Assert.True(Play.Shows("Camera2Message") && !Play.Shows("Camera1Message"));
		// The picture's texture is as wide as Screen.width, which is 1080 in the stub.
		Assert.Equal(Screen.width, h.game.CameraPicturePanelImage.sprite.texture.width);
		h.Do("tap", "wait 0.1");
		Assert.Equal(State.READY, h.game.current_state);
		Assert.Equal(0, h.game.pointsController.points);
		Assert.True(Play.Shows("TapToStart") && !Play.Shows("Camera2Message"));
	}
}
