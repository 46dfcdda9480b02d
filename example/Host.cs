using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;

// The engine's host part: the user's commands become frames, tracking, input and clicks.
public class Host
{
	public TrackableBehaviour target;
	public Transform arCamera, ui, player;
	public InputField codeInput;
	public MainManager main;
	public GameController game;

	public void Execute(string line)
	{
		string[] words = line.Trim().Split(' ');
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "wait":
				Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "track":
				target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
				break;
			case "lose":
				target.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
				break;
			case "tap":
				Input.Touch();
				Engine.Frame();
				break;
			case "hold":
				Input.Hold(true);
				Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				Input.Hold(false);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				Engine.Frame();
				break;
			case "camera":
				arCamera.eulerAngles = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
				break;
			case "type":
				codeInput.text = rest;
				break;
			case "click":
				Click(rest);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("Commands: wait S, track, lose, tap, hold S, key NAME, camera X Y, type TEXT, click NAME, show");
				break;
		}
	}

	void Click(string name)
	{
		foreach (Transform t in Resources.FindObjectsOfTypeAll<Transform>())
			if (t.gameObject.name == name && t.gameObject.activeInHierarchy)
			{
				foreach (IPointerClickHandler handler in t.gameObject.GetComponents<IPointerClickHandler>())
					handler.OnPointerClick(new PointerEventData());
				if (t.GetComponent<Collider>())
					t.gameObject.SendMessage("OnMouseDown");
				return;
			}
		Console.WriteLine("Nothing to click named " + name);
	}

	void Show()
	{
		if (game)
			Console.WriteLine("State: " + game.current_state);
		Print(ui, "");
		foreach (Component c in UnityEngine.Object.FindObjectsOfType<Obstacle>())
			Near(c);
		foreach (Component c in UnityEngine.Object.FindObjectsOfType<Bonus>())
			Near(c);
		foreach (Component c in UnityEngine.Object.FindObjectsOfType<EnemyBarrelController>())
			Near(c);
		foreach (Component c in UnityEngine.Object.FindObjectsOfType<CoinController>())
			Near(c);
	}

	// Each active panel or message, with the text of each visible Text.
	static void Print(Transform t, string indent)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		Text text = t.GetComponent<Text>();
		Console.WriteLine(indent + t.gameObject.name + (text ? ": " + text.text : ""));
		for (int i = 0; i < t.childCount; i++)
			Print(t.GetChild(i), indent + "  ");
	}

	void Near(Component c)
	{
		Console.WriteLine(c.gameObject.name + " " + Vector3.Distance(c.transform.position, player.position).ToString("0.0", CultureInfo.InvariantCulture) + " m away");
	}
}
