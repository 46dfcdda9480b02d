/*
 * Plays the runner scene end to end through Host commands and Play's helpers: the first-time
 * instructions, the menu pages, the gold code, the countdown, the run with its obstacles, bonuses
 * and stars, the end page with score and record, restart, pause and quit. Frames vary in length,
 * so waits are padded past each deadline, and PlayUntil polls a condition under a time limit
 * instead of counting frames. Results are read from shown object names, UI texts on the main
 * manager, stored PlayerPrefs and counted lines of the captured log such as the sound lines.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class RunnerTests
{
	/// <summary>
	/// Counts the obstacles still in play; later tests use it to check that a restart, a pause or a
	/// lost target removes all of them.
	/// </summary>
	static int Obstacles { get { return UnityEngine.Object.FindObjectsOfType<Obstacle>().Length; } }

	// A frame of a third of a second carries an obstacle past the character without a touch (the
	// triggers see where things are, not where they went), so a hit is awaited over the next too.
	const float HitSeconds = 25;

	[Fact]
	public void R1_InstructionsEndAfterFiveSecondsFoundWithTheCameraInItsWindow()
	{
		Host h = Play.Runner();
		Assert.True(Play.Shows("GUI_Instruction1"));
		Assert.Equal(1, Play.Count("Sound: musicMenu (loop)"));
		// Once the target is found with the camera in its window, the second instruction page and
		// the turned character show, and they must stay up through the following waits until five
		// seconds have passed in that window.
		h.Do("track", "camera 30 90", "wait 0.5");
		Assert.True(Play.Shows("GUI_Instruction2") && Play.Shows("Muffin_Instruction") && Play.Shows("GUI_PStart_Balloon"));
		Assert.NotEqual(0, h.main.Muffin_Instruction.transform.eulerAngles.y);
		h.Do("wait 3.5");
		Assert.True(Play.Shows("GUI_Instruction2"));
		// After 4 seconds in the window, moving the camera out of it by either value keeps the
		// instructions up past the five seconds; only returning to 30 90 lets them end on the next
		// frame.
		h.Do("camera 5 90", "wait 1.3");
		Assert.True(Play.Shows("GUI_Instruction2"));
		h.Do("camera 30 130", "wait 0.1");
		Assert.True(Play.Shows("GUI_Instruction2"));
		h.Do("camera 30 90", "wait 0.1");
		Assert.False(Play.Shows("GUI_Instruction2") || Play.Shows("Muffin_Instruction"));
		Assert.True(Play.Shows("GUI_PStart"));
	}

	[Fact]
	public void R2_EachPageShowsAloneFromItsButton()
	{
		Host h = Play.Runner();
		h.Do("track");
		// Buttons and pages are paired by index, and after each click exactly the matching page
		// must show while every other page is hidden.
		string[] buttons = { "intro", "info", "codice", "codice_errato", "codice_corretto", "end", "start", "countdown" };
		string[] pages = { "GUI_PIntro", "GUI_PInfo", "GUI_PCodice", "GUI_PCodiceErrato", "GUI_PCodiceCorretto", "GUI_PEnd", "GUI_PStart", "GUI_PCountdown" };
		for (int i = 0; i < buttons.Length; i++)
		{
			h.Do("click " + buttons[i]);
			foreach (string page in pages)
				Assert.True(Play.Shows(page) == (page == pages[i]), buttons[i] + ": " + page);
		}
	}

	[Fact]
	public void R3_GoldCodeRefusedThenAccepted()
	{
		Host h = Play.Runner();
		// A wrong code shows the error page and leaves the gold flag at 0; the accepted code sets
		// isGold and stores 1 under the gold key.
		h.Do("click codice", "type 1234", "click CheckCode");
		Assert.True(Play.Shows("GUI_PCodiceErrato"));
		Assert.False(h.main.isGold);
		Assert.Equal(0, PlayerPrefs.GetInt("ValreZaIsGold", 0));
		h.Do("click codice", "type 8127", "click CheckCode");
		Assert.True(Play.Shows("GUI_PCodiceCorretto"));
		Assert.True(h.main.isGold);
		Assert.Equal(1, PlayerPrefs.GetInt("ValreZaIsGold", 0));
	}

	[Fact]
	public void R4_CountdownStartsTheRunAndLosingTheTargetGoesBackToIntro()
	{
		Host h = Play.Started();
		h.Do("click countdown");
		Assert.True(Play.Shows("GUI_PCountdown_3"));
		h.Do("wait 1.1");
		Assert.True(Play.Shows("GUI_PCountdown_2") && !Play.Shows("GUI_PCountdown_3"));
		h.Do("wait 1.1");
		Assert.True(Play.Shows("GUI_PCountdown_1"));
		h.Do("wait 1.1");
		Assert.True(MainManager.isPlaying && Play.Shows("GUI_PGame"));
		Assert.Equal(1, Play.Count("Sound: musicGame (loop)"));

		// The run is lost, then lost again one second into a new countdown; after waiting past
		// where that countdown would have ended, the run must be stopped with only the intro page
		// showing.
		h.Do("lose", "track", "click countdown", "wait 1.1", "lose", "wait 2.5");
		Assert.False(MainManager.isPlaying);
		Assert.True(Play.Shows("GUI_PIntro") && !Play.Shows("GUI_PGame") && !Play.Shows("GUI_PCountdown"));

		// Found again within a step of the countdown: the start page stays until countdown is clicked.
		h.Do("track", "click countdown", "wait 0.5", "lose", "track", "wait 3.5");
		Assert.False(MainManager.isPlaying);
		Assert.True(Play.Shows("GUI_PStart") && !Play.Shows("GUI_PGame"));
	}

	[Fact]
	public void R5_TheRoadScrollsWithItsDistanceFencesBillboardsBannerAndMarker()
	{
		Host h = Play.Running();
		// The first run is allowed to end on a hit without dodging, to record the distance
		// reached, and the dead marker of the next run is checked against it.
		Assert.True(h.PlayUntil(() => !MainManager.isPlaying, HitSeconds));
		int deadAt = int.Parse(h.main.GUI_PEnd_km.text);
		h.Do("wait 2.1", "click RestartGame", "wait 3.2");
		Material road = h.main.roadRend.material;
		Vector2 offset = road.mainTextureOffset;
		bool marker = false, billboard = false, numbers = false;
		Assert.True(h.PlayUntil(() =>
		{
			// Each flag latches once seen, because the marker, billboards and distance numbers
			// come and go during the run; the marker only counts while the shown distance is still
			// at or below where the last run ended.
			marker |= Play.Shows("DeadMarker(Clone)") && int.Parse(h.main.GUI_Km.text) <= deadAt;
			billboard |= Play.Shows("Cartellone(Clone)");
			numbers |= h.main.numbersPosition.transform.childCount > 0;
			// The wait ends when the 100 m sign reads 100m, and PlayUntil dodges obstacles on the
			// way so the run lasts that long.
			return h.main.m100Text.text == "100m";
		}, 45, true));
		Assert.True(Play.Shows("M100"));
		Assert.True(int.Parse(h.main.GUI_Km.text) >= 100);
		// The road's texture offset was taken just after the restart, so a different value shows
		// that the road scrolled during the run.
		Assert.NotEqual(offset.y, road.mainTextureOffset.y);
		Assert.True(marker && billboard && numbers);
		FenceItem[] fences = UnityEngine.Object.FindObjectsOfType<FenceItem>();
		// Eight fence pieces exist, and each stands on the side its isLeft flag names, with left
		// ones at negative x.
		Assert.Equal(8, fences.Length);
		foreach (FenceItem fence in fences)
			Assert.Equal(fence.isLeft, fence.transform.position.x < 0);
	}

	[Fact]
	public void R6_AJumpInTimeClearsAnObstacleAndOneTooLateDoesNot()
	{
		Host h = Play.Running();
		// The test waits for an obstacle 2 to 6 units ahead on z, the same window PlayUntil jumps
		// in, then jumps; the second Space half a second later comes mid-jump and must not jump
		// again, so only one jump sound is logged.
		Assert.True(h.PlayUntil(() => Play.Ahead<Obstacle>(h, 2, 6, 2), 10));
		h.Do("key Space", "wait 0.5", "key Space");
		Assert.Equal(1, Play.Count("Sound: soundJump"));
		h.Do("wait 0.6");
		Assert.True(MainManager.isPlaying);
		Assert.Equal(0, Play.Count("Sound: soundHit"));

		// A jump as the obstacle reaches the character: where the foot's box, not yet up, meets the
		// obstacle's, the next frame's trigger hits. When the frame the jump starts in is longer,
		// the foot is up first and the obstacle passes under, so the next one gets such a jump.
		Transform foot = h.player.Find("FootCollider");
		// Up to ten late jumps are tried until one hits. Where the foot and an obstacle already
		// overlap at the jump, the run must be over half a second later, and in the end exactly
		// one hit sound is expected.
		for (int i = 0; i < 10 && MainManager.isPlaying; i++)
		{
			Assert.True(h.PlayUntil(() => Play.Ahead<Obstacle>(h, 0.5f, 1.25f, 2) || !MainManager.isPlaying, HitSeconds));
			h.Do("key Space");
			Bounds reach = new Bounds(foot.position, foot.localScale);
			// Bounds takes the position as its centre and the local scale as its size. For
			// example, a foot scaled 1 at z 0 and an obstacle scaled 1 at z 0.9 overlap, because
			// each reaches 0.5 from its centre.
			bool met = Array.Exists(UnityEngine.Object.FindObjectsOfType<Obstacle>(), o => reach.Intersects(new Bounds(o.transform.position, o.transform.localScale)));
			h.Do("wait 0.5");
			Assert.True(!met || !MainManager.isPlaying);
		}
		Assert.False(MainManager.isPlaying);
		Assert.Equal(1, Play.Count("Sound: soundHit"));
	}

	[Fact]
	public void R7_ObstaclesAndBonusesComeMoveAndAreRemovedAtTheEnd()
	{
		Host h = Play.Running();
		Bonus taken = null;
		// A taken bonus is recognised by its disabled collider; it must then play its particles
		// with its renderer off, and the bonus count reads 1 a moment later.
		Assert.True(h.PlayUntil(() => (taken = Array.Find(UnityEngine.Object.FindObjectsOfType<Bonus>(), b => !b.collider.enabled)) != null, 30, true));
		Assert.True(taken.ps.isPlaying && !taken.renderer.enabled);
		h.Do("wait 0.3");
		Assert.Equal("1", h.main.GUI_Bonus.text);
		Assert.Equal(1, Play.Count("Sound: soundBonus"));

		Assert.True(h.PlayUntil(() => Obstacles > 0, 10, true));
		Obstacle first = UnityEngine.Object.FindObjectsOfType<Obstacle>()[0];
		// The test follows the first obstacle until it is past z 10 and checks that it still
		// exists there, then expects it destroyed within two seconds; the PlusOne sign must also
		// show within a minute.
		Assert.True(h.PlayUntil(() => !first || first.transform.position.z > 10, 10, true));
		Assert.True(first);
		Assert.True(h.PlayUntil(() => !first, 2, true));
		Assert.True(h.PlayUntil(() => Play.Shows("PlusOne"), 60, true));
	}

	[Fact]
	public void R8_AHitEndsTheRunWithItsScoreAndANewRecordIsKept()
	{
		Host h = Play.Running();
		PlayerPrefs.SetInt("ValreZaRecordScore", 1);
		// The record is set to 1 and a bonus is collected first, so the score (distance times
		// bonuses) is above zero and beats the record.
		Assert.True(h.PlayUntil(() => h.main.GUI_Bonus.text != "0", 40, true));
		Assert.True(h.PlayUntil(() => !MainManager.isPlaying, HitSeconds));
		Assert.Equal(1, Play.Count("Sound: soundHit"));
		// The end page copies the distance and bonuses shown before the hit's frame counted them;
		// the game shows the ones the score is made from once that frame's Update has run.
		int score = int.Parse(h.main.GUI_Km.text) * int.Parse(h.main.GUI_Bonus.text);
		Assert.Equal(score.ToString(), h.main.GUI_PEnd_score.text);
		Assert.Equal("GRANDE! NUOVO RECORD!", h.main.GUI_ResultPhrase.text);
		// The end page is hidden at the hit and shows 2.1 seconds later with its
		// GUI_PEnd_ValreZaGold and GUI_PEnd_Coriandoli pieces.
		Assert.False(Play.Shows("GUI_PEnd"));
		h.Do("wait 2.1");
		Assert.True(Play.Shows("GUI_PEnd_ValreZaGold") && Play.Shows("GUI_PEnd_Coriandoli"));

		// Scenes.Runner is called without Play's reset, so PlayerPrefs keep the stored record
		// across the reload.
		Scenes.Runner();
		Assert.Equal(score, PlayerPrefs.GetInt("ValreZaRecordScore", 0));
	}

	[Fact]
	public void R8_ARecordNotBeatenKeepsItAndThePhraseFollowsTheThreshold()
	{
		Host h = Play.Running();
		// A record of 100000 is not beaten here, and a score under scoreThreshold gets the lower
		// phrase; dropping the threshold to 0 makes the next score earn the better phrase, and the
		// finally block puts the static back to 200 for later tests.
		PlayerPrefs.SetInt("ValreZaRecordScore", 100000);
		Assert.True(h.PlayUntil(() => !MainManager.isPlaying, HitSeconds));
		Assert.True(int.Parse(h.main.GUI_PEnd_score.text) < MainManager.scoreThreshold);
		Assert.Equal("PUOI FARE DI MEGLIO!", h.main.GUI_ResultPhrase.text);
		h.Do("wait 2.1", "click RestartGame");
		Assert.True(h.PlayUntil(() => MainManager.isPlaying, 4.5f));
		MainManager.scoreThreshold = 0;
		try
		{
			Assert.True(h.PlayUntil(() => !MainManager.isPlaying, HitSeconds));
			Assert.Equal("BENE! BEL RISULTATO!", h.main.GUI_ResultPhrase.text);
			Assert.True(h.main.GUI_PEnd_ValreZa.activeSelf);
		}
		finally
		{
			MainManager.scoreThreshold = 200;
		}
		Assert.Equal(100000, PlayerPrefs.GetInt("ValreZaRecordScore", 0));
	}

	/// <summary>
	/// Adds each star in play to the set and returns how many distinct stars have been seen, so
	/// stars already destroyed still count.
	/// </summary>
	static int Stars(System.Collections.Generic.HashSet<Bonus> seen)
	{
		foreach (Bonus b in UnityEngine.Object.FindObjectsOfType<Bonus>())
			if (b.gameObject.name == "Star(Clone)")
				seen.Add(b);
		return seen.Count;
	}

	[Fact]
	public void R9_AGoldRunIsGoldUntilItsFirstHitAndEndsAtTheSecond()
	{
		Host h = Play.Started();
		h.Do("click codice", "type 8127", "click CheckCode");
		// The run starts before the timed stars of each fifteenth second, however late the
		// countdown ends.
		Assert.True(h.PlayUntil(() => Mathf.RoundToInt(Time.realtimeSinceStartup) % 15 == 10, 16));
		h.Do("click countdown");
		Assert.True(h.PlayUntil(() => MainManager.isPlaying, 4.5f));
		Assert.Equal(1, Play.Count("Sound: musicGold (loop)"));
		Assert.Equal("M_Gold", h.main.cm.characterRenderer.materials[0].name);
		var seen = new System.Collections.Generic.HashSet<Bonus>();
		Assert.True(h.PlayUntil(() => Stars(seen) > 0, 3, true));
		// Stars the game sends: five, half a second apart (each half second ends with the frame
		// that passes it), and none more while they come: a second run would add them in pairs.
		Assert.True(h.PlayUntil(() => Stars(seen) == 5, 3.5f, true));
		h.Do("wait 0.6");
		// Two calls back to back must add only five more stars, ten in all, because a call made
		// while stars are still coming sends none.
		h.main.bm.StarsPlay();
		h.main.bm.StarsPlay();
		Assert.True(h.PlayUntil(() => Stars(seen) >= 10, 3.5f, true));
		Assert.Equal(10, Stars(seen));

		Assert.True(h.PlayUntil(() => Play.Ahead<Obstacle>(h, 2, 25, 2), 10, true));
		// One made in the last frame is still at its start point and gets its material as it starts.
		foreach (Obstacle o in UnityEngine.Object.FindObjectsOfType<Obstacle>())
			Assert.True(o.GetComponent<Renderer>().material.name == "M_Gold" || o.transform.position.z < -29);
		foreach (Bonus b in UnityEngine.Object.FindObjectsOfType<Bonus>())
			Assert.True(b.renderer.material.name == "M_Gold" || b.transform.position.z < -29);

		// The first hit of a gold run logs the gold hit sound and keeps the run going; the music
		// goes back to the game loop, and the character, obstacles and bonuses all lose their gold
		// materials.
		Assert.True(h.PlayUntil(() => Play.Count("Sound: soundHitGold") == 1, HitSeconds));
		Assert.True(MainManager.isPlaying);
		Assert.Equal(1, Play.Count("Sound: musicGame (loop)"));
		Assert.Equal("M_Character", h.main.cm.characterRenderer.materials[0].name);
		Assert.Equal("M_MedalsRed", h.main.cm.medalLaceRenderer.material.name);
		foreach (Obstacle o in UnityEngine.Object.FindObjectsOfType<Obstacle>())
			Assert.NotEqual("M_Gold", o.GetComponent<Renderer>().material.name);
		foreach (Bonus b in UnityEngine.Object.FindObjectsOfType<Bonus>())
			Assert.Equal(b.mainMaterial, b.renderer.material);

		// The second hit ends the run with the ordinary hit sound.
		Assert.True(h.PlayUntil(() => !MainManager.isPlaying, HitSeconds));
		Assert.Equal(1, Play.Count("Sound: soundHit"));
	}

	[Fact]
	public void R10_RestartClearsTheRunAndCountsDownAgain()
	{
		Host h = Play.Running();
		Assert.True(h.PlayUntil(() => !MainManager.isPlaying, HitSeconds));
		// Restart goes straight to the 3 of the countdown with the end page and all obstacles
		// gone, and the new run starts with the bonus count back at 0.
		h.Do("wait 2.1", "click RestartGame", "wait 0.1");
		Assert.True(Play.Shows("GUI_PCountdown_3") && !Play.Shows("GUI_PEnd"));
		Assert.Equal(0, Obstacles);
		Assert.True(h.PlayUntil(() => MainManager.isPlaying, 4.5f));
		Assert.True(Play.Shows("GUI_PGame"));
		Assert.Equal("0", h.main.GUI_Bonus.text);
	}

	[Fact]
	public void R11_EscapePausesARunAndQuitsOtherwise()
	{
		Host h = Play.Running();
		Assert.True(h.PlayUntil(() => Obstacles > 0, 10, true));
		// Escape during a run stops it, shows the info page, clears the obstacles and starts the
		// menu music a second time in the log; Escape again, outside a run, sets Engine.quit.
		h.Do("key Escape", "wait 0.1");
		Assert.True(Play.Shows("GUI_PInfo") && !Play.Shows("GUI_PGame"));
		Assert.False(MainManager.isPlaying || Engine.quit);
		Assert.Equal(0, Obstacles);
		Assert.Equal(2, Play.Count("Sound: musicMenu (loop)"));
		h.Do("key Escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void R12_LosingTheTargetClearsTheRunAndShowsTheIntro()
	{
		Host h = Play.Running();
		Assert.True(h.PlayUntil(() => Obstacles > 0, 10, true));
		// Losing the target mid-run must stop the run and clear every obstacle within one short
		// wait.
		h.Do("lose", "wait 0.1");
		Assert.False(MainManager.isPlaying);
		Assert.True(Play.Shows("GUI_PIntro") && !Play.Shows("GUI_PGame"));
		Assert.Equal(0, Obstacles);
	}

	[Fact]
	public void R13_InfoPageOpensThePrivacyLink()
	{
		Host h = Play.Runner();
		h.Do("click info", "click OpenInfoLink");
		// The link is checked through its log line, which must appear exactly once.
		Assert.Equal(1, Play.Count("Open URL: https://www.iubenda.com/privacy-policy/PRIVACY_POLICY_ID"));
	}

	[Fact]
	public void R14_EveryButtonPlaysTheClick()
	{
		Play.Runner();
		Button[] buttons = Resources.FindObjectsOfTypeAll<Button>();
		// FindObjectsOfTypeAll also returns inactive objects, so all twelve buttons are found,
		// hidden pages included, and each must log one click sound when clicked directly.
		Assert.Equal(12, buttons.Length);
		foreach (Button b in buttons)
			b.OnPointerClick(new PointerEventData());
		Assert.Equal(12, Play.Count("Sound: soundClic"));
	}

	[Fact]
	public void R15_AutofocusSetsTheFocusMode()
	{
		Host h = Play.Runner();
		// The scene starts in continuous autofocus; after one frame, a new EnableAutofocus with
		// autofocus off must switch the device to trigger autofocus.
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.focusMode);
		new GameObject("Camera").AddComponent<EnableAutofocus>().autofocus = false;
		h.Do("wait 0.05");
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, CameraDevice.Instance.focusMode);
	}
}
