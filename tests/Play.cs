using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts each test as a new start of the program would, with empty PlayerPrefs and the log
// captured, and plays through the example's commands as a user does.
static class Play
{
	public static StringWriter Log;

	public static Host Runner()
	{
		Fresh();
		return Scenes.Runner();
	}

	public static Host Barrels()
	{
		Fresh();
		return Scenes.Barrels();
	}

	// An empty scene, for the parts that no scene of the example holds.
	public static Host Empty()
	{
		Fresh();
		Engine.Reset();
		return new Host();
	}

	static void Fresh()
	{
		Console.SetOut(Log = new StringWriter());
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		UnityEngine.Random.InitState(1);
		// A static outlives the scene here, as it would not outlive the program.
		MainManager.isPlaying = false;
	}

	public static void Do(this Host h, params string[] commands)
	{
		foreach (string command in commands)
			h.Execute(command);
	}

	public static bool Shows(string name)
	{
		foreach (Transform t in Resources.FindObjectsOfTypeAll<Transform>())
			if (t.gameObject.name == name && t.gameObject.activeInHierarchy)
				return true;
		return false;
	}

	public static int Count(string line)
	{
		return Array.FindAll(Log.ToString().Split('\n'), l => l == line).Length;
	}

	// Through the first-time instructions to the start page: they end on the real clock, five
	// seconds after the first frame that finds the target, however long that frame was.
	public static Host Started()
	{
		Host h = Runner();
		h.Do("track", "camera 30 90");
		Assert.True(h.PlayUntil(() => Shows("GUI_PStart"), 6));
		return h;
	}

	// From the start page (with the gold code if asked) through the countdown to the run. Each of
	// its three seconds ends with the frame that passes it, so a longer frame makes it later.
	public static Host Running(bool gold = false)
	{
		Host h = Started();
		if (gold)
			h.Do("click codice", "type 8127", "click CheckCode");
		h.Do("click countdown");
		Assert.True(h.PlayUntil(() => MainManager.isPlaying, 4.5f));
		return h;
	}

	// Plays on until the condition holds, within the seconds given, jumping over each obstacle
	// that comes (runner) or diving over each barrel (barrel game) if asked. Each window is wider
	// than a frame of a third of a second carries an obstacle or barrel, so none passes it unseen,
	// and one such frame, before the jump or dive or as it starts, still leaves it up in time.
	public static bool PlayUntil(this Host h, Func<bool> until, float seconds, bool dodge = false)
	{
		float end = Time.time + seconds;
		while (!until())
		{
			if (Time.time > end)
				return false;
			bool comes = h.main ? Ahead<Obstacle>(h, 2, 6, 2) && !h.main.isJumping : Ahead<EnemyBarrelController>(h, 1, 2, 0);
			h.Execute(dodge && comes ? (h.main ? "key Space" : "tap") : "wait 0.01");
		}
		return true;
	}

	// Whether a T in play is between near and far ahead of the player, along the axis it moves on.
	public static bool Ahead<T>(Host h, float near, float far, int axis) where T : Component
	{
		foreach (T o in UnityEngine.Object.FindObjectsOfType<T>())
		{
			Vector3 d = h.player.position - o.transform.position;
			float ahead = axis == 2 ? d.z : d.x;
			if (ahead > near && ahead < far)
				return true;
		}
		return false;
	}
}
