using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vuforia;

// The two scenes the engine would load: their objects with the game's components, the fields set as
// the inspector sets them. Each builder replaces the scene and runs its first frame.
public static class Scenes
{
	static GameObject Make(string name, Transform parent, float x, float y, float z, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		go.SetActive(active);
		return go;
	}

	static Renderer Look(GameObject go, params string[] materials)
	{
		Renderer r = go.AddComponent<Renderer>();
		r.materials = Array.ConvertAll(materials, n => new Material { name = n });
		return r;
	}

	static AnimationClip Clip(string name, float length, string lifted = null, float rest = 0, float high = 0)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		if (lifted != null)
			clip.SetCurve(lifted, typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, rest),
				new Keyframe(length * 0.1f, high), new Keyframe(length * 0.9f, high), new Keyframe(length, rest)));
		return clip;
	}

	static AudioClip Sound(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	static void AddButton(GameObject go, UnityAction call)
	{
		go.AddComponent<Button>().onClick.AddListener(call);
	}

	static Host Target(Host host)
	{
		Engine.Reset();
		GameObject target = Make("CylinderTarget", null, 0, 0, 0);
		host.target = target.AddComponent<CylinderTargetBehaviour>();
		target.AddComponent<DefaultTrackableEventHandler>();
		return host;
	}

	public static Host Runner()
	{
		Host host = Target(new Host());
		GameObject camera = Make("ARCamera", null, 0, 10, 10);
		camera.AddComponent<EnableAutofocus>();
		host.arCamera = camera.transform;
		GameObject background = Make("Background", null, 0, -1, -40);
		Look(background, "M_Sky");
		background.AddComponent<ScrollingUVs_Layers>();

		// The character, with a foot collider that the Jump clip lifts over an obstacle.
		GameObject character = Make("Character", host.target.transform, 0, 0, 0);
		host.player = character.transform;
		CharacterManager cm = character.AddComponent<CharacterManager>();
		cm.animator = character.AddComponent<Animator>();
		cm.animator.AddState("Idle", Clip("Idle", 1));
		cm.animator.AddState("Run", Clip("Run", 0.8f));
		cm.animator.AddState("Jump", Clip("Jump", 1, "FootCollider", 0.5f, 3));
		cm.animator.AddState("Hit", Clip("Hit", 1));
		cm.animator.AddTransition("Jump", "Run", a => a.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
		cm.characterRenderer = character.AddComponent<SkinnedMeshRenderer>();
		cm.characterRenderer.materials = new[] { cm.MCharacter = new Material { name = "M_Character" }, cm.MEyes = new Material { name = "M_Eyes" },
			cm.MMouth = new Material { name = "M_Mouth" }, cm.MTongue = new Material { name = "M_Tongue" } };
		cm.medalLaceRenderer = Make("MedalLace", character.transform, 0, 1, 0).AddComponent<SkinnedMeshRenderer>();
		cm.medalLaceRenderer.material = cm.MMedalLace = new Material { name = "M_MedalsRed" };
		cm.characterParticles = character.AddComponent<ParticleSystem>();
		GameObject foot = Make("FootCollider", character.transform, 0, 0.5f, 0);
		foot.tag = "CharacterCollider";
		foot.AddComponent<Collider>();
		foot.AddComponent<CharacterFootCollider>().cm = cm;

		GameObject managerGO = Make("MainManager", null, 0, 0, 0);
		managerGO.AddComponent<AudioSource>();
		MainManager mm = host.main = managerGO.AddComponent<MainManager>();
		mm.cm = cm;
		mm.dte = host.target.GetComponent<DefaultTrackableEventHandler>();
		mm.camGO = camera;
		mm.targetGO = host.target.gameObject;

		// Every path ends at the end point, past the character.
		GameObject end = Make("ObstaclesEndPoint", null, 0, 0.5f, 15);
		end.transform.localScale = new Vector3(30, 10, 1);
		end.AddComponent<Collider>();

		GameObject omGO = Make("ObstaclesManager", null, 0, 0.5f, -30);
		mm.om = omGO.AddComponent<ObstaclesManager>();
		mm.om.obstacleEnd = end.transform;
		mm.om.obstacles = new GameObject[3];
		string[] sports = { "tennis", "football", "scherma" };
		for (int i = 0; i < sports.Length; i++)
		{
			GameObject go = mm.om.obstacles[i] = Make(sports[i], omGO.transform, 0, 0, 0, false);
			go.tag = "Obstacle";
			go.AddComponent<Collider>();
			go.AddComponent<ParticleSystem>();
			Obstacle obstacle = go.AddComponent<Obstacle>();
			obstacle.materials = Look(go, "M_" + sports[i]).materials;
			obstacle.characterT = character.transform;
			obstacle.obstaclesManagerT = omGO.transform;
			obstacle.end = end.transform;
		}

		GameObject bmGO = Make("BonusManager", null, 0, 0.5f, -30);
		mm.bm = bmGO.AddComponent<BonusManager>();
		Func<string, string[], Bonus> bonus = (name, materials) =>
		{
			GameObject go = Make(name, bmGO.transform, 0, 0, 0, false);
			go.tag = "Bonus";
			Bonus b = go.AddComponent<Bonus>();
			b.BonusManagerT = bmGO.transform;
			b.end = end.transform;
			b.renderer = Look(go, materials);
			b.mainMaterial = b.renderer.material;
			b.collider = go.AddComponent<Collider>();
			b.ps = go.AddComponent<ParticleSystem>();
			return b;
		};
		Bonus muffin = bonus("Muffin", new[] { "M_MuffinCup", "M_Muffin" });
		muffin.muffinVanilla = new Texture2D(1, 1) { name = "T_MuffinVanilla" };
		muffin.muffinChocolate = new Texture2D(1, 1) { name = "T_MuffinChocolate" };
		Bonus powerUp = bonus("PowerUp", new[] { "M_PowerUp" });
		Make("PowerUp", powerUp.transform, 0, 0, 0).AddComponent<PowerUpRotation>();
		Make("InnerPowerUp", powerUp.transform, 0, 0, 0).AddComponent<PowerUpRotation>().reverse = true;
		powerUp.plusOneGO = Make("PlusOne", powerUp.transform, 0, 1.5f, 0, false);
		Look(powerUp.plusOneGO, "M_PlusOne");
		mm.bm.bonus = new[] { muffin.gameObject, powerUp.gameObject };
		mm.bm.star = bonus("Star", new[] { "M_Star" }).gameObject;

		// Fence pieces, long enough to line the road, and their start points on both sides.
		mm.fenceItemGO = Make("Fence", null, 0, 0, 0, false);
		mm.fenceItemGO.transform.localScale = new Vector3(0.3f, 1, 9);
		Look(mm.fenceItemGO, "M_Fence");
		mm.fenceItemGO.AddComponent<Collider>();
		mm.fenceItemGO.AddComponent<FenceItem>().end = end.transform;
		mm.fenceInitR = Make("FenceInitR", null, 6, 0.5f, 9.5f);
		mm.fenceInitL = Make("FenceInitL", null, -6, 0.5f, 9.5f);

		// The road's scale gives its length; the distance line and its numbers ride it.
		GameObject road = Make("Road", null, 0, 0, -10);
		road.transform.localScale = new Vector3(8, 0.1f, 40);
		mm.roadRend = Look(road, "M_Road");
		mm.pavimentoFull = Make("Floor", null, 0, -0.1f, -10);
		Look(mm.pavimentoFull, "M_Floor");
		mm.horiLineGO = Make("DistanceLine", null, 0, 0.1f, -10);
		Look(mm.horiLineGO, "M_Line");
		mm.numbersPosition = Make("NumbersPosition", mm.horiLineGO.transform, -2, 0, 0);
		mm.cartellone = Make("Cartellone", null, 0, 0, 0, false);
		mm.cartellone.tag = "Cartellone";
		mm.cartellone.transform.localScale = new Vector3(4, 3, 0.5f);
		Look(mm.cartellone, "M_Cartellone");
		mm.cartellone.AddComponent<Collider>();
		mm.cartellone.AddComponent<Cartellone>();
		mm.deadMr = Make("DeadMarker", null, 0, 0, 0, false);
		Look(mm.deadMr, "M_DeadMarker");
		mm.deadMr.AddComponent<Collider>();
		mm.debugRend = Look(Make("DebugCube", null, 20, 0, 0), "M_Debug");

		// The canvas: every page, panel and text, each named after its field.
		GameObject canvas = Make("Canvas", null, 0, 100, 0);
		host.ui = canvas.transform;
		string[][] panels = {
			new[] { "Canvas", "GUI_PIntro", "GUI_PStart", "GUI_PStart_Balloon", "GUI_PInfo", "GUI_PCodice", "GUI_PCodiceErrato", "GUI_PCodiceCorretto",
				"GUI_PGo", "GUI_PCountdown", "GUI_PEnd", "GUI_PPausa", "GUI_PGame", "GUI_Instruction1", "GUI_Instruction2", "Muffin_Instruction", "GUI_InfoButton" },
			new[] { "GUI_PInfo", "GUI_PInfo_Istr" },
			new[] { "GUI_PInfo_Istr", "GUI_PInfo_Istr_1", "GUI_PInfo_Istr_2", "GUI_PInfo_Istr_3", "GUI_PInfo_Istr_4", "GUI_PInfo_Istr_5", "GUI_PInfo_Istr_6" },
			new[] { "GUI_PCountdown", "GUI_PCountdown_3", "GUI_PCountdown_2", "GUI_PCountdown_1" },
			new[] { "GUI_PEnd", "GUI_PEnd_ValreZa", "GUI_PEnd_ValreZaLow", "GUI_PEnd_ValreZaGold", "GUI_PEnd_Coriandoli" } };
		foreach (string[] group in panels)
			for (int i = 1; i < group.Length; i++)
			{
				Transform parent = group[0] == "Canvas" ? canvas.transform : ((GameObject)typeof(MainManager).GetField(group[0]).GetValue(mm)).transform;
				typeof(MainManager).GetField(group[i]).SetValue(mm, Make(group[i], parent, 0, 0, 0, false));
			}
		string[][] texts = {
			new[] { "GUI_PGame", "GUI_Km", "GUI_Bonus" },
			new[] { "GUI_PEnd", "GUI_ResultPhrase", "GUI_PEnd_km", "GUI_PEnd_c", "GUI_PEnd_score" } };
		foreach (string[] group in texts)
			for (int i = 1; i < group.Length; i++)
				typeof(MainManager).GetField(group[i]).SetValue(mm, Make(group[i], ((GameObject)typeof(MainManager).GetField(group[0]).GetValue(mm)).transform, 0, 0, 0).AddComponent<Text>());
		GameObject m100 = Make("M100", canvas.transform, 0, 0, 0, false);
		m100.AddComponent<Image>();
		mm.m100Text = Make("M100Text", m100.transform, 0, 0, 0).AddComponent<Text>();
		mm.GUI_PCodice_Input = host.codeInput = Make("CodeInput", mm.GUI_PCodice.transform, 0, 0, 0).AddComponent<InputField>();

		// The buttons, each named after what its onClick calls.
		mm.GUI_InfoButton.name = "info";
		AddButton(mm.GUI_InfoButton, () => mm.ChangeScreenStep("info"));
		GameObject menu = Make("Menu", null, 0, 200, 0);
		foreach (string page in new[] { "intro", "start", "codice", "codice_errato", "codice_corretto", "countdown", "end" })
			AddButton(Make(page, menu.transform, 0, 0, 0), () => mm.ChangeScreenStep(page));
		AddButton(Make("CheckCode", mm.GUI_PCodice.transform, 0, 0, 0), mm.CheckCode);
		AddButton(Make("RestartGame", mm.GUI_PEnd.transform, 0, 0, 0), mm.RestartGame);
		AddButton(Make("PauseGame", mm.GUI_PGame.transform, 0, 0, 0), mm.PauseGame);
		AddButton(Make("OpenInfoLink", mm.GUI_PInfo.transform, 0, 0, 0), mm.OpenInfoLink);

		string[] sounds = { "musicGame:60", "musicGold:60", "musicMenu:60", "soundBonus:0.5", "soundClic:0.2", "soundResultsMedium:2",
			"soundCountdown:3", "soundResultsLow:2", "soundResultsRecord:2", "soundJump:0.6", "soundHit:1", "soundHitGold:1" };
		foreach (string s in sounds)
			typeof(MainManager).GetField(s.Split(':')[0]).SetValue(mm, Sound(s.Split(':')[0], float.Parse(s.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture)));

		Engine.Frame();
		return host;
	}

	public static Host Barrels()
	{
		Host host = Target(new Host());
		GameObject audio = Make("AudioController", null, 0, 0, 0);
		audio.AddComponent<AudioController>().clips = new[] { Sound("MainTheme", 60), Sound("GameLoop", 60), Sound("RollingBarrel", 2),
			Sound("BreakBarrel", 1.5f), Sound("CollectCoins", 0.5f), Sound("Run", 1), Sound("Jump", 0.8f), Sound("Pain", 1) };

		// The player, with a body collider that the Dive clip lifts over a barrel.
		GameObject player = Make("Player", host.target.transform, 0, 0, 0);
		host.player = player.transform;
		Look(player, "M_Player");
		Animator animator = player.AddComponent<Animator>();
		animator.AddState("Idle", Clip("Idle", 1));
		animator.AddState("Run", Clip("Run", 0.8f));
		animator.AddState("Dive", Clip("Dive", 1, "Body", 1, 2.6f));
		animator.AddState("Jump", Clip("Jump", 1));
		animator.AddTransition("Idle", "Run", a => a.GetFloat("Speed") > 0);
		animator.AddTransition("Run", "Idle", a => a.GetFloat("Speed") <= 0);
		animator.AddTransition("Run", "Dive", a => a.GetBool("Dive"));
		animator.AddTransition("Dive", "Run", a => a.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
		animator.AddTransition("Jump", "Idle", a => a.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
		GameObject body = Make("Body", player.transform, 0, 1, 0);
		body.transform.localScale = new Vector3(1, 2, 1);
		body.AddComponent<Collider>();
		PlayerCharcaterController pc = player.AddComponent<PlayerCharcaterController>();

		GameObject controller = Make("GameController", null, 0, 0, 0);
		GameController gc = host.game = controller.AddComponent<GameController>();
		gc.playerCharacter = pc;
		gc.snapShot = controller.AddComponent<CaptureAndSave>();

		// The messages, in GameMessagesController's order.
		GameObject messages = Make("Messages", null, 0, 50, 0);
		host.ui = messages.transform;
		gc.gameMessages = messages.AddComponent<GameMessagesController>();
		string[] names = { "TapToStart", "Instructions", "PointsMessage", "EndMessage", "WinMessage", "Camera1Message", "Camera2Message" };
		gc.gameMessages.Messages = Array.ConvertAll(names, n => Make(n, messages.transform, 0, 0, 0, false));
		GameObject points = Make("Points", gc.gameMessages.Messages[2].transform, 0, 0, 0);
		points.AddComponent<Text>();
		gc.pointsController = points.AddComponent<UIPointsController>();
		GameObject cameraButton = Make("Camera", gc.gameMessages.Messages[5].transform, 0, 0, 0);
		Look(cameraButton, "M_Camera");
		cameraButton.AddComponent<Collider>();
		cameraButton.AddComponent<Camera1Controller>().gameController = gc;
		cameraButton.AddComponent<RotatingObjectController>().direction = Vector3.up;
		gc.CameraPicturePanelImage = Make("Picture", gc.gameMessages.Messages[6].transform, 0, 0, 0).AddComponent<Image>();

		// Barrels and coins roll along +x in lanes that cross the player and not each other.
		GameObject barrel = Make("Barrel", null, 0, 0, 0, false);
		barrel.transform.localScale = new Vector3(0.6f, 1, 0.4f);
		barrel.AddComponent<Collider>();
		EnemyBarrelController ebc = barrel.AddComponent<EnemyBarrelController>();
		ebc.barrelMesh = Make("BarrelMesh", barrel.transform, 0, 0, 0).transform;
		Look(ebc.barrelMesh.gameObject, "M_Barrel");
		ebc.barrelExplosion = Make("BarrelExplosion", null, 0, 0, 0, false);
		ebc.barrelExplosion.AddComponent<ParticleSystem>();
		ebc.mainController = gc;
		ebc.translationVelocity = 3;
		gc.enemySpawner = Make("BarrelSpawner", null, -8, 0.5f, -0.25f).AddComponent<SpawnerController>();
		gc.enemySpawner.spawnObject = barrel;
		gc.enemySpawner.randomRange = 2;
		gc.enemySpawner.minimumDistance = 3;

		GameObject coin = Make("Coin", null, 0, 0, 0, false);
		coin.transform.localScale = Vector3.one * 0.5f;
		coin.AddComponent<Collider>();
		CoinController cc = coin.AddComponent<CoinController>();
		cc.coinMesh = Make("CoinMesh", coin.transform, 0, 0, 0).transform;
		Look(cc.coinMesh.gameObject, "M_Coin");
		cc.coinExplosion = Make("CoinExplosion", null, 0, 0, 0, false);
		cc.coinExplosion.AddComponent<ParticleSystem>();
		cc.points = gc.pointsController;
		cc.translationVelocity = 3;
		gc.coinSpawner = Make("CoinSpawner", null, -8, 1.5f, 0.25f).AddComponent<SpawnerController>();
		gc.coinSpawner.spawnObject = coin;
		gc.coinSpawner.randomRange = 1;
		gc.coinSpawner.minimumDistance = 1;

		GameObject wall = Make("Destroyer", null, 6, 1, 0);
		wall.transform.localScale = new Vector3(1, 4, 4);
		wall.AddComponent<Collider>();
		gc.destroyerWall = wall.AddComponent<DestroyerController>();

		Engine.Frame();
		return host;
	}
}
