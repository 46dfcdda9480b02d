/*
 * Runs a marker-based AR endless runner. It drives the screens from the instructions through
 * start, countdown, play, pause and results, scrolls the road texture to work out the distance,
 * and keeps the score and a stored best score. Tracking events from dte and collision events from
 * cm reach Tracked and CharacterCollision, which start, pause or end runs through
 * ChangeScreenStep, StartGame, GuiMarkerLost and FinishGame. Update reads input, advances km from
 * elapsed time times generalVelocity, and spawns billboards, distance digits and markers for
 * earlier deaths. Gold mode lives in the "ValreZaIsGold" preference, which Awake clears and which
 * is set again from isGold when a countdown starts, on tracking and on restart.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Vuforia;
using Debug = UnityEngine.Debug;

public class MainManager : MonoBehaviour
{
	public enum MusicType{
		None,
		GameMusic,
		GoldMusic,
		MenuMusic,
	}

	public enum SoundType{
		Bonus,
		Clic,
		ResultsMedium,
		Countdown,
		ResultsLow,
		ResultsRecord,
		Jump,
		Hit,
		HitGold
	}
	/// <summary>
	/// A score (km times bonuses) at or above this gets the medium result instead of the low one,
	/// unless it sets a new record.
	/// </summary>
	public static int scoreThreshold = 200;

	public static Material goldMaterial;
	public bool isGold;

	/// <summary>
	/// Scales the spawn intervals, the road scroll and km growth; it is reset to 1 for each run and
	/// raised every frame once km passes 100.
	/// </summary>
	public static float generalVelocity = 1;
	/// <summary>
	/// Speed of numbersPosition along z in units per second, taken in Update from its change since
	/// the previous frame.
	/// </summary>
	public static float numberTranslationVelocity = 1;

    public static float obstaclesRepeatingTime = 1.75f;

	/// <summary>
	/// Last state reported by dte; every countdown step, the end panel and Tracked check it.
	/// </summary>
	protected bool isTracked;

	/// <summary>
	/// True only between StartGame and a pause, a marker loss or a death.
	/// </summary>
	public static bool isPlaying;
	public bool isJumping;
	protected bool isPaused;
	protected bool isPausable;
	/// <summary>
	/// When true, gaining tracking while not playing starts the countdown; when false it only shows
	/// the start page.
	/// </summary>
	protected bool trackable = false;

	protected bool gameOver;

	/// <summary>
	/// Lets one billboard spawn at the next multiple of 25; it is cleared on spawn and set again
	/// when km % 20 == 1.
	/// </summary>
	protected bool changeCartellone = true;

	protected int km;
	protected float kmDec;
	protected int bonuss;
	protected bool instructions = true;

	/// <summary>
	/// Stopwatch times in ms of the last counted bonus and obstacle hit, used to drop repeated
	/// collision events.
	/// </summary>
	protected double lastTimeBonus;
	protected double lastTimeObstacle;

	/// <summary>
	/// Keeps counting across pauses; only RestartGame resets it.
	/// </summary>
	protected Stopwatch stopWatch = new Stopwatch();

	public CharacterManager cm;
	public ObstaclesManager om;
	public DefaultTrackableEventHandler dte;
	public BonusManager bm;

	public GameObject camGO, targetGO;
	public GameObject GUI_PIntro;
	public GameObject GUI_PStart;
	public GameObject GUI_PStart_Balloon;
	public GameObject GUI_PInfo;
	public GameObject GUI_PInfo_Istr;
	public GameObject GUI_PInfo_Istr_1;
	public GameObject GUI_PInfo_Istr_2;
	public GameObject GUI_PInfo_Istr_3;
	public GameObject GUI_PInfo_Istr_4;
	public GameObject GUI_PInfo_Istr_5;
	public GameObject GUI_PInfo_Istr_6;
	public GameObject GUI_PCodice;
	public GameObject GUI_PCodiceErrato;
	public GameObject GUI_PCodiceCorretto;
	public GameObject GUI_PGo;
	public GameObject GUI_PCountdown;
	public GameObject GUI_PEnd;
	public GameObject GUI_PEnd_ValreZa;
	public GameObject GUI_PEnd_ValreZaLow;
	public GameObject GUI_PEnd_ValreZaGold;
	public GameObject GUI_PEnd_Coriandoli;
	public GameObject GUI_PPausa;
	public GameObject GUI_PGame;
	public InputField GUI_PCodice_Input;
	public GameObject GUI_PCountdown_3;
	public GameObject GUI_PCountdown_2;
	public GameObject GUI_PCountdown_1;
	public GameObject GUI_InfoButton;
	public Text GUI_Km;
	public Text GUI_Bonus;
	public Text GUI_ResultPhrase;
	public GameObject fenceItemGO;
	public GameObject fenceInitR;
	public GameObject fenceInitL;
	public Renderer roadRend;
	public GameObject horiLineGO;
	public Text horiLineText;
	public GameObject pavimentoFull;
	public GameObject numbersPosition;

	public Text GUI_PEnd_km;
	public Text GUI_PEnd_c;
	public Text GUI_PEnd_score;

	public GameObject GUI_Instruction1;
	public GameObject GUI_Instruction2;
	public GameObject Muffin_Instruction;

	/// <summary>
	/// Digit prefabs 0 to 9, loaded in Awake and used by GetNumberMesh.
	/// </summary>
	protected Dictionary<int, GameObject> numbersMesh = new Dictionary<int, GameObject>();

	public GameObject cartellone;
	protected bool cartelloneRight;

	public Text m100Text;

	public GameObject deadMr;
	/// <summary>
	/// The km of every death. It is never cleared, so markers from earlier runs appear again.
	/// addedDeads holds the km values that already got a marker in the current run and is cleared
	/// between runs.
	/// </summary>
	protected List<int> deads = new List<int>();
	protected List<int> addedDeads = new List<int>();

	public AudioClip musicGame;
	public AudioClip musicGold;
	public AudioClip musicMenu;
	public AudioClip soundBonus;
	public AudioClip soundClic;
	public AudioClip soundResultsMedium;
    public AudioClip soundCountdown;
    public AudioClip soundResultsLow;
    public AudioClip soundResultsRecord;
    public AudioClip soundJump;
    public AudioClip soundHit;
    public AudioClip soundHitGold;

	protected AudioSource musicAudioSource;
	protected List<GameObject> soundsGO = new List<GameObject>();

	/// <summary>
	/// Obstacle hits absorbed by gold mode in this run.
	/// </summary>
	protected int hitted;

	/// <summary>
	/// Scaled Time.time at the first played frame; 0 means not yet captured, so runs reset it to 0.
	/// </summary>
	protected float initOffsetTexture;

	public Renderer debugRend, debugCapsule;
	public Image debugImg;
	public Text debugTxt;


	/// <summary>
	/// True while the opening instructions run; Update clears it once the camera angle check
	/// passes.
	/// </summary>
	protected bool mainInstruction;

	protected float precPosNumber;

	/// <summary>
	/// Real time when the marker was first tracked during the instructions; 0 means unset.
	/// </summary>
	private float initTime;

	/// <summary>
	/// Gold is cleared on every launch, so in a new session only a correct code turns it on. Every
	/// Button found, including inactive ones, gets a click sound and a UIButtons component.
	/// </summary>
	void Awake(){

		PlayerPrefs.SetInt("ValreZaIsGold",0);
		PlayerPrefs.Save();

		goldMaterial = (Material)Resources.Load("ValreZa/Materials/M_Gold", typeof(Material));

		numbersMesh.Add(0,(GameObject)Resources.Load("ValreZa/Models/Num0", typeof(GameObject)));
		numbersMesh.Add(1,(GameObject)Resources.Load("ValreZa/Models/Num1", typeof(GameObject)));
		numbersMesh.Add(2,(GameObject)Resources.Load("ValreZa/Models/Num2", typeof(GameObject)));
		numbersMesh.Add(3,(GameObject)Resources.Load("ValreZa/Models/Num3", typeof(GameObject)));
		numbersMesh.Add(4,(GameObject)Resources.Load("ValreZa/Models/Num4", typeof(GameObject)));
		numbersMesh.Add(5,(GameObject)Resources.Load("ValreZa/Models/Num5", typeof(GameObject)));
		numbersMesh.Add(6,(GameObject)Resources.Load("ValreZa/Models/Num6", typeof(GameObject)));
		numbersMesh.Add(7,(GameObject)Resources.Load("ValreZa/Models/Num7", typeof(GameObject)));
		numbersMesh.Add(8,(GameObject)Resources.Load("ValreZa/Models/Num8", typeof(GameObject)));
		numbersMesh.Add(9,(GameObject)Resources.Load("ValreZa/Models/Num9", typeof(GameObject)));

		// Collisions and tracking changes reach this class only through these two handlers.
		cm.OnCollisions += CharacterCollision;
		dte.OnTracking += TrackingMark;

		musicAudioSource = this.gameObject.GetComponent<AudioSource>();

		isGold = false;
		Button[] tmpAllButtons = Resources.FindObjectsOfTypeAll<Button>();
		foreach(Button b in tmpAllButtons){ 
			b.onClick.AddListener(delegate {    //Connect to some method in script
				PlaySound(SoundType.Clic);
			});
			b.gameObject.AddComponent<UIButtons>();
		}

		PlayInstructions();

		pavimentoFull.SetActive(false);

		CreateFence();

		GetNumberMesh(0);

	}

	/// <summary>
	/// Resets the world and the per-run counters but leaves the stopwatch, deads, hitted and gold
	/// state alone. Destroying every SoundsFx object cuts any effect still playing, and the digit
	/// display is rebuilt.
	/// </summary>
	void ClearGame(){

		isPlaying = false;

		pavimentoFull.SetActive(false);

		cm.PauseCharacter();

		om.DestroyAllObstacles();
		bm.DestroyAllBonus();

		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Cartellone")){
			Destroy(go);
		}
		km = 0;
		bonuss = 0;
		initOffsetTexture = 0;
		lastTimeObstacle = 0;
		lastTimeBonus = 0;
		generalVelocity = 1;
		addedDeads.Clear();
		DestroyNumberMesh();
		GetNumberMesh(0);
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("SoundsFx")){
			Destroy(go);
		}

	}

	/// <summary>
	/// Hides every panel, restores the first instruction page and the "3" countdown image as
	/// defaults, then enables only the panel for toPage; an unknown name leaves only the info
	/// button showing. trackable is cleared here, so only the start and countdown pages let a
	/// tracking event begin a run.
	/// </summary>
	public void ChangeScreenStep(string toPage){
		GUI_PIntro.SetActive(false);
		GUI_PStart.SetActive(false);
		GUI_PStart_Balloon.SetActive(false);
		GUI_PInfo.SetActive(false);
		GUI_PInfo_Istr.SetActive(false);
		GUI_PInfo_Istr_1.SetActive(true);
		GUI_PInfo_Istr_2.SetActive(false);
		GUI_PInfo_Istr_3.SetActive(false);
		GUI_PInfo_Istr_4.SetActive(false);
		GUI_PInfo_Istr_5.SetActive(false);
		GUI_PInfo_Istr_6.SetActive(false);
		GUI_PCodice.SetActive(false);
		GUI_PCodiceErrato.SetActive(false);
		GUI_PCodiceCorretto.SetActive(false);
		GUI_PGo.SetActive(false);
		GUI_PCountdown.SetActive(false);
		GUI_PEnd.SetActive(false);
		GUI_PPausa.SetActive(false);
		GUI_PGame.SetActive(false);
		GUI_PCountdown_3.SetActive(true);
		GUI_PCountdown_2.SetActive(false);
		GUI_PCountdown_1.SetActive(false);
		GUI_InfoButton.SetActive(true);
		GUI_Instruction1.SetActive(false);
		GUI_Instruction2.SetActive(false);

		instructions = true;
		trackable = false;

		if(IsPlayingMusic() != MusicType.MenuMusic){
			PlayMusic(MusicType.MenuMusic);
		}

		// Calling Tracked here re-checks the marker at once, so a marker that is still tracked can
		// move straight on without waiting for a new event.
		if(toPage == "intro"){
			GUI_PIntro.SetActive(true);
			isPaused = false;	
			if(isTracked){
				Tracked();
			}
		}else if(toPage == "start"){
			GUI_PStart.SetActive(true);
			GUI_PStart_Balloon.SetActive(true);

			trackable = true;
		}else if(toPage == "info"){
			GUI_InfoButton.SetActive(false);
			GUI_PInfo.SetActive(true);

			// PauseGame sets isPlaying false before it calls back here, so this does not recurse.
			if(isPlaying){
				PauseGame();
			}
		}else if(toPage == "codice"){
			GUI_PCodice.SetActive(true);
		}else if(toPage == "codice_errato"){
			GUI_PCodiceErrato.SetActive(true);
		}else if(toPage == "codice_corretto"){
			PlayerPrefs.SetInt("ValreZaIsGold",1);
			PlayerPrefs.Save();

			isGold = true;
			GUI_PCodiceCorretto.SetActive(true);
		}else if(toPage == "countdown"){
			trackable = true;
			StartCountdown();
		}else if(toPage == "end"){
			GUI_PEnd.SetActive(true);
			GUI_InfoButton.SetActive(false);
		}
	}


	/// <summary>
	/// Only an exact match with the fixed code unlocks gold; any other text, including an empty
	/// field, shows the error page.
	/// </summary>
	public void CheckCode(){
		Debug.Log("Inserted Code: " + GUI_PCodice_Input.text);

		if(GUI_PCodice_Input.text == "8127"){
			ChangeScreenStep("codice_corretto");
			return;
		}

		ChangeScreenStep("codice_errato");
	}

	public void StartCountdown(){
		isPausable = true;

		// isGold survives the reset in Awake, so the preference is written back before the run
		// reads it.
		if(isGold){
			PlayerPrefs.SetInt("ValreZaIsGold",1);
			PlayerPrefs.Save();
		}
			

		cm.ActivateGold();
		pavimentoFull.SetActive(true);
		GUI_InfoButton.SetActive(false);
		StopMusic();
		PlaySound(SoundType.Countdown);

		// Started by name so that GuiMarkerLost can stop it with StopCoroutine by the same name,
		// which does not affect coroutines started by reference.
		StartCoroutine("Countdown");
	}

	/// <summary>
	/// Shows 3, 2 and 1 one second apart, each growing to three times its size over that second,
	/// and checks tracking and pause before every step; a lost marker or a pause aborts through
	/// GuiMarkerLost instead of starting the game.
	/// </summary>
	IEnumerator Countdown(){
		// DOScale left the images at scale 3 after any earlier countdown, so they are reset first.
		GUI_PCountdown_3.transform.localScale = Vector3.one;
		GUI_PCountdown_2.transform.localScale = Vector3.one;
		GUI_PCountdown_1.transform.localScale = Vector3.one;

		GUI_PCountdown_3.SetActive(false);
		GUI_PCountdown_2.SetActive(false);
		GUI_PCountdown_1.SetActive(false);

		if(!isTracked || isPaused){
			GuiMarkerLost();
			yield break;
		}
		GUI_PCountdown_3.SetActive(true);
		GUI_PCountdown.SetActive(true);
		GUI_PCountdown_3.transform.DOScale(3,1);
		yield return new WaitForSeconds(1);

		if(!isTracked || isPaused){
			GuiMarkerLost();
			yield break;
		}
		GUI_PCountdown_3.SetActive(false);
		GUI_PCountdown_2.SetActive(true);
		GUI_PCountdown_2.transform.DOScale(3,1);
		yield return new WaitForSeconds(1);

		if(!isTracked || isPaused){
			GuiMarkerLost();
			yield break;
		}
		GUI_PCountdown_2.SetActive(false);
		GUI_PCountdown_1.SetActive(true);
		GUI_PCountdown_1.transform.DOScale(3,1);
		yield return new WaitForSeconds(1);

		if(!isTracked || isPaused){
			GuiMarkerLost();
		}else{
			GUI_PCountdown_1.SetActive(false);
			if(isTracked && !isPaused)
				StartGame();
		}
	}

	/// <summary>
	/// Each coroutine starts itself again after firing, so one chain of each runs for the object's
	/// lifetime, menus included; the send methods check isPlaying.
	/// </summary>
	void Start () {
		StartCoroutine(SendingObstacles());
		StartCoroutine(SendingBonus());
	}


    /// <summary>
    /// Stopwatch.Start resumes rather than restarts, so collision timestamps keep counting from
    /// before a pause until RestartGame resets the stopwatch. The music follows the stored gold
    /// preference, not isGold.
    /// </summary>
    void StartGame(){
		Debug.Log("MainManager :: StartGame");

		GUI_PIntro.SetActive(false);
		GUI_PStart.SetActive(false);
		GUI_PStart_Balloon.SetActive(false);
		GUI_PInfo.SetActive(false);
		GUI_PCodice.SetActive(false);
		GUI_PCodiceErrato.SetActive(false);
		GUI_PCodiceCorretto.SetActive(false);
		GUI_PGo.SetActive(false);
		GUI_PCountdown.SetActive(false);
		GUI_PEnd.SetActive(false);
		GUI_PPausa.SetActive(false);
		GUI_PGame.SetActive(true);
		GUI_InfoButton.SetActive(false);

		isPlaying = true;
		instructions = false;
		trackable = true;

		gameOver = false;
		isPausable = true;
		generalVelocity = 1;

		hitted = 0;


		stopWatch.Start();

		

		cm.StartGame();

		if(PlayerPrefs.GetInt("ValreZaIsGold",0) == 1){
			PlayMusic(MusicType.GoldMusic);
		}else{
			PlayMusic(MusicType.GameMusic);
		}
    }

	/// <summary>
	/// Waits a random time between T/v and T/v + 1 seconds, where T is obstaclesRepeatingTime and v
	/// is generalVelocity: at v = 1 that is 1.75 to 2.75 s, at v = 2 it is 0.875 to 1.875 s. v is
	/// read only when the wait begins.
	/// </summary>
	IEnumerator SendingObstacles(){
		yield return new WaitForSeconds(UnityEngine.Random.Range(obstaclesRepeatingTime * (1/generalVelocity),obstaclesRepeatingTime * (1/generalVelocity) + 1 ));
		SendObstacles();

		StartCoroutine(SendingObstacles());
	}
	/// <summary>
	/// Same scheme with a 1.7 factor: at v = 1 the wait is 2.975 to 3.975 s.
	/// </summary>
	IEnumerator SendingBonus(){
		yield return new WaitForSeconds(UnityEngine.Random.Range(obstaclesRepeatingTime * 1.7f * (1/generalVelocity),obstaclesRepeatingTime * 1.7f * (1/generalVelocity) + 1 ));
		SendBonus();

		StartCoroutine(SendingBonus());
	}
		
	/// <summary>
	/// The run state is cleared by ClearGame, not frozen, and the info page is shown.
	/// </summary>
	public void PauseGame(){
		Debug.Log("PauseGame :: " + isPlaying);
		isPaused = true;

		if(IsPlayingMusic() != MusicType.MenuMusic){
			PlayMusic(MusicType.MenuMusic);
		}

		stopWatch.Stop();

		isPlaying = false;
		trackable = false;
		ClearGame();

		ChangeScreenStep("info");
	}

	/// <summary>
	/// About half of the ticks send an obstacle while playing.
	/// </summary>
	void SendObstacles(){
		if(UnityEngine.Random.Range(0,2) == 1 && isPlaying){
			om.ObstaclePlay();
		}	
	}

	/// <summary>
	/// Draws 0 to 3. With gold, 1 sends stars, 2 or 3 send a bonus and 0 sends nothing, so a
	/// quarter of the ticks send stars and half send bonuses. Without gold, a separate 50% roll
	/// sends a bonus. The preference is read on every tick, so losing gold mid-run changes the mix
	/// at once.
	/// </summary>
	void SendBonus(){
		if(isPlaying){
			int tmpRndBonusStar = UnityEngine.Random.Range(0,4);

			if(PlayerPrefs.GetInt("ValreZaIsGold",0) == 1 && tmpRndBonusStar != 0){
				if(tmpRndBonusStar == 1){
					//send star
					bm.StarsPlay();
				}else{
					//send bonus
					bm.BonusPlay();
				}
			}else if(PlayerPrefs.GetInt("ValreZaIsGold",0) == 0 && UnityEngine.Random.Range(0,2) == 1){
				//send bonus
				bm.BonusPlay();
			}
		}			
	}

	void Jump(){
		PlaySound(SoundType.Jump);
		StartCoroutine(Jumping());
	}
	/// <summary>
	/// isJumping blocks new jumps in Update for the time cm.Jump returns, in seconds.
	/// </summary>
	IEnumerator Jumping(){
		isJumping = true;
		float jumpTime = cm.Jump();
		yield return new WaitForSeconds(jumpTime);
		isJumping = false;
	}

	/// <summary>
	/// Time gates on the stopwatch drop repeats of one contact: a bonus counts only if more than 15
	/// ms have passed since the last counted one, an obstacle only after 250 ms.
	/// </summary>
	void CharacterCollision(object sender, CharacterCollisionEventArgs data){
		if(!isPlaying) {
			return;
		}
		if(data.go.tag == "Bonus"){
			if(stopWatch.ElapsedMilliseconds - lastTimeBonus > 15) {
				bonuss++;
				lastTimeBonus = stopWatch.ElapsedMilliseconds;
				PlaySound(SoundType.Bonus);
			}
		}else if(data.go.tag == "Obstacle" && stopWatch.ElapsedMilliseconds - lastTimeObstacle > 250){
			lastTimeObstacle = stopWatch.ElapsedMilliseconds;
			debugRend.material.color = new Color(UnityEngine.Random.Range(0f,1f),1,1);
			// With gold on and no hit absorbed yet, the hit strips gold from the character, the
			// obstacles and the bonuses and switches the music instead of ending the run. After
			// that, the next obstacle hit ends the run through either branch.
			if(PlayerPrefs.GetInt("ValreZaIsGold",0) == 1){
				if(hitted == 1){
					// The km is saved so that later runs show a marker near this spot.
					deads.Add(km);
					PlaySound(SoundType.Hit);
					StartCoroutine(FinishGame());
				}else{
					PlaySound(SoundType.HitGold);
					//settare gold a false
					PlayerPrefs.SetInt("ValreZaIsGold",0);
					PlayerPrefs.Save();

					cm.ActivateGold(false);
					foreach(Obstacle o in FindObjectsOfType<Obstacle>()){
						o.ChangeFromGold();
					}
					foreach(Bonus b in FindObjectsOfType<Bonus>()){
						b.ChangeFromGold();
					}
					PlayMusic(MusicType.GameMusic);

					hitted ++;
				}	
			}else{
				deads.Add(km);
				PlaySound(SoundType.Hit);
				StartCoroutine(FinishGame());
			}		
		}
	}

	void TrackingMark(object sender, TrackingEventArgs data){
		Debug.Log("TrackingMark : " + data.track);
		isTracked = data.track;

		Tracked();
	}

	/// <summary>
	/// During the instructions, tracking only moves from the first to the second instruction page
	/// and shows or hides the balloon. After them, gaining the marker applies gold again and then
	/// restores the floor mid-run, starts the countdown when trackable is set, or shows the start
	/// page; losing it resets to the intro through GuiMarkerLost.
	/// </summary>
	void Tracked(){
		Debug.Log("Tracked");
		if(debugCapsule)
			debugImg.color = Color.red;
			
		

		if(mainInstruction){

			if(isTracked){
				if(GUI_Instruction1.activeSelf){
					GUI_Instruction2.SetActive(true);
					GUI_Instruction1.SetActive(false);
					Muffin_Instruction.SetActive(true);
					GUI_PStart_Balloon.SetActive(true);	
				}
				

			}else{
				GUI_PStart_Balloon.SetActive(false);	
			}
			

		}else{
			if (isTracked) {
				if(debugCapsule)
					debugImg.color = Color.green;

				if(isGold){
					PlayerPrefs.SetInt("ValreZaIsGold",1);
					PlayerPrefs.Save();
				}
					
					
				cm.ActivateGold();

				if (isPlaying){
					pavimentoFull.SetActive(true);
				}else{
					if(trackable){
						ChangeScreenStep("countdown");
					}else{
						Debug.Log("Traccato e si puó iniziare!");

						GUI_PIntro.SetActive(false);
						GUI_PStart.SetActive(true);
						GUI_PStart_Balloon.SetActive(true);
					}
				}
					
			} else {
				GuiMarkerLost();
			}
		}
	}


	/// <summary>
	/// Losing the marker ends any run or countdown and resets to the intro page.
	/// </summary>
	void GuiMarkerLost(){
		Debug.Log("GuiMarkerLost :: ");
		StopCoroutine("Countdown");
		isPlaying = false;
		isPausable = false;
		ClearGame();
		ChangeScreenStep("intro");
	}



	void Update(){

		// The back button pauses a run and otherwise quits.
		if (Input.GetKeyDown(KeyCode.Escape)){ 
			//check if app is playing  
			if(isPlaying)
				PauseGame();
			else
				Application.Quit();
		}

		if(mainInstruction){
			
			if(isTracked){
				// initTime stays 0 until the marker is first tracked. After 5 s of real time, and
				// with the info panel closed, the camera must be tilted between 10 and 70 degrees
				// on x and turned between 50 and 120 degrees on y to finish the instructions.
				if(initTime == 0){
					initTime = Time.realtimeSinceStartup;
				}
				
				if(!GUI_PInfo.activeSelf && ((Time.realtimeSinceStartup - initTime) > 5)){
					if(camGO.transform.eulerAngles.x > 10 && 
						camGO.transform.eulerAngles.x < 70 &&
						camGO.transform.eulerAngles.y > 50 &&
						camGO.transform.eulerAngles.y < 120){
						mainInstruction = false;
						Muffin_Instruction.SetActive(false);
						GUI_Instruction1.SetActive(false);
						GUI_Instruction2.SetActive(false);
						GUI_InfoButton.SetActive(true);
						ChangeScreenStep("start");
					}
				}
							

			}

			if(Muffin_Instruction.activeSelf){
				// Spins at 50 degrees per second times generalVelocity.
				Muffin_Instruction.transform.Rotate(Vector3.up * Time.deltaTime * -50 * generalVelocity);
			}
			
		}

		if(isPlaying){
			// A touch counts on every frame the finger is down, so holding it jumps again as soon
			// as each jump ends.
			if(Input.GetKeyDown(KeyCode.Space) || (Input.touchCount > 0)){
				if(!isJumping){
					debugRend.material.color = Color.red;
					Jump();
				}
			}
		}




		GUI_Km.text = km.ToString();
		GUI_Bonus.text = bonuss.ToString();

		if(isPlaying){

			// Raised per frame, so the rise depends on the frame rate: at 60 fps it is about 0.006
			// per second.
			if(km > 100)
				generalVelocity+=0.0001f;
				

			if(km > 10){
				// km sits on a multiple of 100 for several frames; the banner, shown for 3 s, is
				// started only while it is hidden.
				if(km % 100 == 0 && !m100Text.transform.parent.gameObject.activeSelf){
					PlaySound(SoundType.Clic);

					//mostra km
					m100Text.DOFade(1,1);
					m100Text.transform.parent.gameObject.GetComponent<Image>().DOFade(1,1);
					m100Text.text = km + "m";
					m100Text.transform.parent.gameObject.SetActive(true);
					m100Text.DOFade(0,1).SetDelay(2);
					m100Text.transform.parent.gameObject.GetComponent<Image>().DOFade(0,1).SetDelay(2).OnComplete(() => {
						m100Text.transform.parent.gameObject.SetActive(false);
					});	
				}
				
				if(changeCartellone){
					// changeCartellone stops one multiple of 25, held over many frames, from
					// spawning several billboards. Sequence: spawn at 25, reopen at 41, spawn at
					// 50, reopen at 61, spawn at 75. The sides alternate.
					if(km % 25 == 0){
						changeCartellone = false;
						Vector3 tmpVec = Vector3.zero;

						if(cartelloneRight){
							tmpVec = new Vector3(10,1.27f,-35);
						}else{
							tmpVec = new Vector3(-12,1.27f,-30);
						}

						GameObject tmpCartellone = Instantiate(cartellone);
						tmpCartellone.transform.position  = tmpVec;

						tmpCartellone.SetActive(true);
						cartelloneRight = !cartelloneRight;
					}
						
				}

			}

			if (km % 20 == 1)
				changeCartellone = true;
				

			// The scroll starts at 0.5 on the first played frame: offset = (Time.time * 0.25 -
			// start) * generalVelocity + 0.5. Because the velocity multiplies the whole elapsed
			// time, raising it moves the offset forward all at once.
			float tmpOffTextureY = (Time.time * 0.25f);
			if(initOffsetTexture == 0){ 
				initOffsetTexture = tmpOffTextureY;
			}
			tmpOffTextureY -= initOffsetTexture;
			tmpOffTextureY *= generalVelocity;
			tmpOffTextureY += 0.5f;


			// km is ten times the scroll beyond 0.5: 4 s at velocity 1 gives an offset of 1.5 and
			// a km of 10. A jump of more than 1 is taken one step per frame; otherwise km snaps to
			// the computed value.
			int tmpKm = Mathf.RoundToInt((tmpOffTextureY - 0.5f) * 10);

			if(tmpKm - km > 1){
				km++;
			}else{
				km = tmpKm;
			}

			roadRend.material.SetTextureOffset("_MainTex", new Vector2(0, -(tmpOffTextureY)-0.5f));



			//sposto il numero a movimento della strada
			float dimensioni = roadRend.bounds.size.z;
			// The line's z follows the fractional part of the scroll: a fraction of 0 puts it at
			// om's z, a fraction near 1 almost one road length further. When the fraction wraps,
			// the line jumps back by about a road length, and a jump of more than 10 units
			// rebuilds the digits.
			float tmpPosZLine = (tmpOffTextureY - Mathf.Floor(tmpOffTextureY) - 0.5f) * dimensioni 
				+ om.gameObject.transform.position.z 
				+ (dimensioni/2);

			Vector3 tmpPos = new Vector3(horiLineGO.transform.position.x, horiLineGO.transform.position.y, tmpPosZLine);
			if(Mathf.Abs(tmpPos.z - horiLineGO.transform.position.z) > 10){
				DestroyNumberMesh();
				// Shows km plus 5 rounded to a ten: km 37 gives 40, km 46 gives 50.
				GetNumberMesh((int)Mathf.Round((km + 5)/10f) * 10);
			}

			horiLineGO.transform.position = tmpPos;


			// A marker appears when km is 5 short of a recorded death, once per km value per run;
			// its side follows the parity of km, and it gets a Cartellone component.
			if(deads.Contains(km + 5) && !addedDeads.Contains(km)){

				addedDeads.Add(km);
				GameObject tmpDeadMr = Instantiate(deadMr);

				if(km%2 == 0){
					tmpDeadMr.transform.position = new Vector3(-4,4.43f,-30);
				}else{
					tmpDeadMr.transform.position = new Vector3(4.22f,4.43f,-30);
				}
				tmpDeadMr.AddComponent<Cartellone>();
				tmpDeadMr.SetActive(true);
			}	
			
		}



		if(numbersPosition != null){
			// Measured on every frame, playing or not.
			numberTranslationVelocity =  (numbersPosition.transform.position.z - precPosNumber)/Time.deltaTime;
			precPosNumber = numbersPosition.transform.position.z;
		}
	}

	public void SetInstructionsBool(bool b){
		instructions = b;
	}

	/// <summary>
	/// Places four fence items per side, 10 units apart, going back along z from each start point.
	/// </summary>
	void CreateFence(){
		Debug.Log("CreateFence");
		for(int i = 0; i < 4; i++){
			GameObject tmpFenceR = Instantiate(fenceItemGO);
			tmpFenceR.transform.position = fenceInitR.transform.position - 
				(Vector3.forward * 10 * i);
			tmpFenceR.GetComponent<FenceItem>().isLeft = false;
			tmpFenceR.GetComponent<FenceItem>().OnFenceItemDestroyed += FenceItemDestroyed;


			tmpFenceR.SetActive(true);

			GameObject tmpFenceL = Instantiate(fenceItemGO);
			tmpFenceL.transform.position = fenceInitL.transform.position - 
				(Vector3.forward * 10 * i);
			tmpFenceL.GetComponent<FenceItem>().isLeft = true;
			tmpFenceL.GetComponent<FenceItem>().OnFenceItemDestroyed += FenceItemDestroyed;


			tmpFenceL.SetActive(true);
		}
	}

	void FenceItemDestroyed(object sender, FenceItemEventArgs data){

		AddFenceItems(data.left);
	}

	/// <summary>
	/// Each destroyed item is replaced on its own side in a fifth slot, 40 units behind the start
	/// point, so the line stays filled; the new item is subscribed too.
	/// </summary>
	void AddFenceItems(bool left){
		GameObject tmpFence = Instantiate(fenceItemGO);
		if(left){
			tmpFence.transform.position = fenceInitL.transform.position - 
				(Vector3.forward * 10 * 4);	
		}else{
			tmpFence.transform.position = fenceInitR.transform.position - 
				(Vector3.forward * 10 * 4);
		}
		tmpFence.GetComponent<FenceItem>().isLeft = left;
		tmpFence.GetComponent<FenceItem>().OnFenceItemDestroyed += FenceItemDestroyed;


		tmpFence.SetActive(true);
	}





	/// <summary>
	/// The score is km times bonuses, so a run with no bonuses scores 0: 120 m and 3 bonuses give
	/// 360.
	/// </summary>
	IEnumerator FinishGame(){

		StopMusic();


		cm.Death();
		stopWatch.Stop();

		isPlaying = false;
		gameOver = true;
		isPausable = false;

		GUI_PEnd_ValreZa.SetActive(false);
		GUI_PEnd_ValreZaLow.SetActive(false);
		GUI_PEnd_ValreZaGold.SetActive(false);
		GUI_PEnd_Coriandoli.SetActive(false);

		GUI_PEnd_km.text = GUI_Km.text;
		GUI_PEnd_c.text = GUI_Bonus.text;
		int tmpPunteggio = km * bonuss;
		GUI_PEnd_score.text = tmpPunteggio.ToString();


		// A stored record of 0 counts as no record, so the first result is saved whatever it is
		// and is graded only against scoreThreshold. Later, only a strictly higher score counts as
		// a record; equal or lower scores are graded the same way.
		int prevScore = PlayerPrefs.GetInt("ValreZaRecordScore",0);
		if(prevScore == 0){

			if(tmpPunteggio >= scoreThreshold){ 
				PlaySound(SoundType.ResultsMedium);
				GUI_PEnd_ValreZa.SetActive(true);
				GUI_ResultPhrase.text = "BENE! BEL RISULTATO!";
			}else{
				PlaySound(SoundType.ResultsLow);
				GUI_PEnd_ValreZaLow.SetActive(true);
				GUI_ResultPhrase.text = "PUOI FARE DI MEGLIO!";
			}

			PlayerPrefs.SetInt("ValreZaRecordScore",tmpPunteggio);
			PlayerPrefs.Save();

		}else if(tmpPunteggio > prevScore){
			PlaySound(SoundType.ResultsRecord);
			GUI_PEnd_ValreZaGold.SetActive(true);
			GUI_PEnd_Coriandoli.SetActive(true);
			GUI_ResultPhrase.text = "GRANDE! NUOVO RECORD!";
			PlayerPrefs.SetInt("ValreZaRecordScore",tmpPunteggio);
			PlayerPrefs.Save();
		}else{

			if(tmpPunteggio >= scoreThreshold){ 
				PlaySound(SoundType.ResultsMedium);
				GUI_PEnd_ValreZa.SetActive(true);
				GUI_ResultPhrase.text = "BENE! BEL RISULTATO!";
			}else{
				PlaySound(SoundType.ResultsLow);
				GUI_PEnd_ValreZaLow.SetActive(true);
				GUI_ResultPhrase.text = "PUOI FARE DI MEGLIO!";
			}
		}

		// After 2 s the end panel appears only if the marker is still tracked.
		yield return new WaitForSeconds(2);

		if(isTracked){
			GUI_PEnd.SetActive(true);
			GUI_InfoButton.SetActive(false);
			GUI_PGame.SetActive(false);
		}
	}


	/// <summary>
	/// Unlike ClearGame, this also resets the stopwatch and hitted, so the collision gates and gold
	/// absorption start fresh. isPaused is cleared before the countdown because Countdown aborts
	/// while paused.
	/// </summary>
	public void RestartGame(){
		Debug.Log("-- RestartGame");

		if(isGold){
			PlayerPrefs.SetInt("ValreZaIsGold",1);
			PlayerPrefs.Save();
		}
		stopWatch.Reset();

		om.DestroyAllObstacles();
		bm.DestroyAllBonus();


		cm.Restart();

		km = 0;
		bonuss = 0;
		hitted = 0;
		addedDeads.Clear();
		initOffsetTexture = 0;
		lastTimeObstacle = 0;
		lastTimeBonus = 0;
		DestroyNumberMesh();
		GetNumberMesh(0);
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("SoundsFx")){
			Destroy(go);
		}

		gameOver = false;
		GUI_PEnd.SetActive(false);
		GUI_InfoButton.SetActive(true);
		isPaused = false;
		isPausable = true;
		ClearGame();
		ChangeScreenStep("countdown");
	}


	/// <summary>
	/// MusicType.None matches no case, so the current clip is replayed.
	/// </summary>
	protected void PlayMusic(MusicType mt){
		musicAudioSource.Stop();

		switch(mt){
			case MusicType.MenuMusic:
				musicAudioSource.clip = musicMenu;
				break;
			case MusicType.GameMusic:
				musicAudioSource.clip = musicGame;
				break;
			case MusicType.GoldMusic:
				musicAudioSource.clip = musicGold;
				break;
		}
		musicAudioSource.loop = true;

		musicAudioSource.Play();
	}

	protected void StopMusic(){
		musicAudioSource.Stop();
	}

	/// <summary>
	/// Reports the assigned clip, not whether it is playing, so a stopped source still reports its
	/// last music.
	/// </summary>
	private MusicType IsPlayingMusic(){
		if(musicAudioSource.clip == null)
			return MusicType.None;

		
		AudioClip m = musicAudioSource.clip;
		if(m == musicMenu)
			return MusicType.MenuMusic;
		

		if(m == musicGame)
			return MusicType.GameMusic;
		
		if(m == musicGold)
			return MusicType.GoldMusic;
	

		return MusicType.None;
	}

	/// <summary>
	/// Each effect gets its own tagged object, destroyed after the clip length; ClearGame and
	/// RestartGame destroy all objects with this tag to silence the effects at once. Every
	/// SoundType has a case.
	/// </summary>
	public void PlaySound(SoundType st){
		GameObject tmpAudioGO = new GameObject("Sound_" + st.ToString());
		tmpAudioGO.tag = "SoundsFx";
		AudioSource tmpAudioSource = tmpAudioGO.AddComponent<AudioSource>();

		AudioClip tmpSound = null;
		bool tmpLoop = false;
		switch(st){
		case SoundType.Bonus:
			tmpSound = soundBonus;
			break;
		case SoundType.Clic:
			tmpSound = soundClic;
			break;
		case SoundType.Countdown:
			tmpSound = soundCountdown;
			break;
		case SoundType.Hit:
			tmpSound = soundHit;
			break;
		case SoundType.HitGold:
			tmpSound = soundHitGold;
			break;
		case SoundType.Jump:
			tmpSound = soundJump;
			break;
		case SoundType.ResultsLow:
			tmpSound = soundResultsLow;
			break;
		case SoundType.ResultsMedium:
			tmpSound = soundResultsMedium;
			break;
		case SoundType.ResultsRecord:
			tmpSound = soundResultsRecord;
			break;
		}
		float whenToDestroy = tmpSound.length;
		tmpAudioSource.loop = tmpLoop;
		tmpAudioSource.clip = tmpSound;
		tmpAudioSource.Play();

		Destroy(tmpAudioGO,whenToDestroy);
	}


	/// <summary>
	/// The digits come least significant first, so the loop runs backward: the leading digit goes
	/// at numbersPosition and each next one 4 units further along x, so 120 places 1, 2 and 0 at
	/// offsets 0, 4 and 8.
	/// </summary>
	private GameObject GetNumberMesh(int num){

		List<int> tmpArray = GetListFromInt(num);
		float prevOffset = 0;

		for(int i = tmpArray.Count - 1; i > -1; i --){
			GameObject tmp = null;
			numbersMesh.TryGetValue(tmpArray[i],out tmp);
			GameObject tmpnum = Instantiate(tmp);
			tmpnum.transform.eulerAngles = new Vector3(270,180,0);
			tmpnum.transform.localScale = tmpnum.transform.localScale * 8;
			tmpnum.transform.position = numbersPosition.transform.position + new Vector3(prevOffset,0,0);

			prevOffset +=4;
			tmpnum.transform.SetParent(numbersPosition.transform);
		}

		return null;
	}

	/// <summary>
	/// Object.Destroy takes effect after the current frame, so childCount stays fixed during the
	/// loop and every child is removed.
	/// </summary>
	private void DestroyNumberMesh(){
		for(int i = 0; i < numbersPosition.transform.childCount;i ++){
			Destroy(numbersPosition.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Starts the opening instructions; Update ends them through the camera angle check.
	/// </summary>
	private void PlayInstructions(){
		
		PlayMusic(MusicType.MenuMusic);

			PlayerPrefs.SetInt("ValreZaIsFirstTime",1);
			PlayerPrefs.Save();

			mainInstruction = true;

			GUI_Instruction1.SetActive(true);
			GUI_Instruction2.SetActive(false);

			GUI_PStart.SetActive(false);
			GUI_PStart_Balloon.SetActive(false);
			GUI_InfoButton.SetActive(true);
	}

	/// <summary>
	/// Opens the privacy policy page in the system browser.
	/// </summary>
	public void OpenInfoLink(){
		Application.OpenURL("https://www.iubenda.com/privacy-policy/PRIVACY_POLICY_ID");
	}

	void DebugCalculate(){
		List<int> tmpArray = new List<int>();
		for(int i = 10000; i < 100000;i++){
			int tmpSum = SumAll(GetListFromInt(i));
			if(tmpSum == 18){
				tmpArray.Add(i);
			}
		}

		using (StreamWriter writer = new StreamWriter(@"C:\Users\devuser\Documents\GIT\mrdayar\asset_source\ValreZaCodici.txt"))
		{

			writer.WriteLine("Totale Codici: " + tmpArray.Count);
			foreach(int i in tmpArray){
				writer.WriteLine(i.ToString());
			}
		}
	}

	/// <summary>
	/// Returns the digits least significant first: 120 gives 0, 2, 1, and 0 gives an empty list.
	/// </summary>
	List<int> GetListFromInt(int num){
		List<int> tmpList = new List<int>();
		int workNum = num;
		while(workNum != 0){
			int x = workNum % 10;
			tmpList.Add(x);
			workNum = workNum / 10;
		}
		return tmpList;
	}

	/// <summary>
	/// Sums the digits and repeats while the sum has three or more characters: a sum of 123 becomes
	/// 6.
	/// </summary>
	int SumAll(List<int> nums){
		int tmpSum = 0;
		foreach(int i in nums){
			tmpSum += i;
		}
			
		if(tmpSum.ToString().Length > 2){
			tmpSum = SumAll(GetListFromInt(tmpSum));
		}

		return tmpSum;
	}
}
