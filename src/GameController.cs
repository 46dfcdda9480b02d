/*
 * Runs each round as a state machine that Update polls once per frame. First, player tracking
 * moves IDLE to IDLE_TO_READY and PAUSE to PAUSE_TO_PLAY when the character is tracked, and READY
 * to READY_TO_IDLE and PLAY to PLAY_TO_PAUSE when it is lost. The switch then acts on the state in
 * the same frame, so a transition set by tracking runs at once, while one set inside the switch
 * waits for the next frame. Each transition state does its one-off work on messages, spawners and
 * music, then sets a steady state. Other scripts push states in through SetCurrentState, such as
 * PLAY_TO_ENDING from a barrel hit and WIN_CAMERA_2 after a screenshot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour 
{
	/// <summary>
	/// Game Controller State machine
	/// </summary>
	
	public enum GameState
	{
	    /// <summary>
	    /// Only the first five members have explicit values; the rest count up from READY = 4, so
	    /// READY_TO_IDLE is 5 and WIN_CAMERA_2 is 18.
	    /// </summary>
	    IDLE = 0,
	    IDLE_TO_READY = 1,
	    
		PAUSE = 2,
	    PAUSE_TO_PLAY = 3,
	       
	    READY = 4,
	    READY_TO_IDLE,
	    READY_TO_PLAY,
	    
		PLAY,
	    PLAY_TO_PAUSE,
		
		END,
		END_TO_READY,

		ENDING,
	    ENDING_TO_WIN,
		ENDING_TO_END,
		PLAY_TO_ENDING,

		WIN,
		WIN_TO_READY,

		WIN_CAMERA,
		WIN_CAMERA_2
	};

	/// <summary>
	/// Awake and Start both set this to IDLE, so any value given in the Inspector is replaced at
	/// startup.
	/// </summary>
	public GameState current_state;

	public PlayerCharcaterController playerCharacter;

	public SpawnerController enemySpawner;
	public SpawnerController coinSpawner;

	public GameMessagesController gameMessages;
	public UIPointsController pointsController;

	public Image CameraPicturePanelImage;

	public DestroyerController destroyerWall;

	public CaptureAndSave snapShot;

	// Use this for initialization
	void Start () 
	{
		current_state = GameState.IDLE;

		gameMessages.ShowInstructions ();

		// Asks the Vuforia camera for continuous autofocus once, for the whole session.
		Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
	}

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable means a disabled controller receives no
		// screenshot callbacks, and the static event does not keep a reference to it.
		CaptureAndSaveEventListener.onScreenShotInvoker += OnScreenShot;
	}
	
	void OnDisable()
	{
		CaptureAndSaveEventListener.onScreenShotInvoker -= OnScreenShot;
	}
	
	void Awake()
	{
		current_state = GameState.IDLE;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Update rules
		if (playerCharacter.IsTracked()) 
		{
			if (current_state == GameState.IDLE) 
			{
				Debug.Log ("Main character agganciato!");

				current_state = GameState.IDLE_TO_READY;
			} 
			else if (current_state == GameState.PAUSE)
			{
				Debug.Log ("Main character perso!");

				current_state = GameState.PAUSE_TO_PLAY;
			}
		} 

		else 
		{
			// Losing tracking matters only in READY and PLAY; in states such as ENDING or WIN the
			// machine carries on regardless.
			if (current_state == GameState.READY)
				current_state = GameState.READY_TO_IDLE;

			if (current_state == GameState.PLAY)
				current_state = GameState.PLAY_TO_PAUSE;
		}

        // State transition rules
        switch (current_state) 
        {
		    case GameState.IDLE:
		    {
		        break;
		    }

		    case GameState.READY:
		    {
		    	// Any touch present this frame, or a left mouse release, starts the round.
		    	if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))
		        	current_state = GameState.READY_TO_PLAY;
		        

		        break;
		    }

		    case GameState.PLAY:
		    {
		        break;
		    }

		    case GameState.PAUSE:
		    {
		    	break;
		    }

			case GameState.END:
			{
				if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))	
					current_state = GameState.END_TO_READY;

			    break;
			}

			case GameState.IDLE_TO_READY:
			{
				gameMessages.ShowTapToStart ();
				gameMessages.HideInstructions ();

				gameMessages.HidePoints ();

				// Audio
				AudioController.StopAll();
				AudioController.PlayMusic("MainTheme");

				current_state = GameState.READY;
				break;
			}
			
			case GameState.READY_TO_IDLE:
			{
				gameMessages.HideTapToStart ();
				gameMessages.ShowInstructions ();

				gameMessages.HidePoints ();

				current_state = GameState.IDLE;
				break;
			}
			
			case GameState.READY_TO_PLAY:
			{
				// The destroyer wall stays off during play and is switched back on in
				// PLAY_TO_ENDING.
				destroyerWall.gameObject.SetActive (false);
				
				playerCharacter.StartRunningAnimation ();

				gameMessages.HideTapToStart ();
				gameMessages.ShowPoints ();

				enemySpawner.Unpause ();
				coinSpawner.Unpause ();

				AudioController.StopAll();
				AudioController.PlayMusic("GameLoop");

				current_state = GameState.PLAY;
				break;
			}

			case GameState.PLAY_TO_PAUSE:
			{
				playerCharacter.StopRunningAnimation ();

				enemySpawner.Pause ();
				coinSpawner.Pause ();
				// Pausing the spawners only stops new spawns; barrels and coins already in the
				// scene must be frozen separately.
				FreezeAllBarrelsAndCoins ();

				gameMessages.ShowInstructions ();
				
				// Audio
				AudioController.StopAll();
				AudioController.PlayMusic("MainTheme");

				current_state = GameState.PAUSE;
				break;
			}
			
			case GameState.PAUSE_TO_PLAY:
			{
				playerCharacter.StartRunningAnimation ();

				enemySpawner.Unpause ();
				coinSpawner.Unpause ();
				UnfreezeAllBarrelsAndCoins ();

				gameMessages.HideInstructions ();

				// Audio
				AudioController.StopAll();
				AudioController.PlayMusic("GameLoop");

				current_state = GameState.PLAY;
				break;
			}

			case GameState.PLAY_TO_ENDING:
			{
				AudioController.StopMusic();

				enemySpawner.Pause ();
				coinSpawner.Pause ();
				
				destroyerWall.gameObject.SetActive (true);

				// The hit animation is not restarted if its Jump flag is already set.
				if (!playerCharacter.IsRunningHitAnimation())
					playerCharacter.ShowHitAnimation ();

				current_state = GameState.ENDING;
				break;
			}

			case GameState.ENDING:
			{
				StartCoroutine("DestroyAllBarrelsAndCoins");

				// The outcome waits, frame after frame, until the break sound ends; 500 points or
				// more wins, so 400 leads to ENDING_TO_END and 500 leads to ENDING_TO_WIN.
				if (!AudioController.IsPlaying("BreakBarrel"))
				{
					if (pointsController.points >= 500)
						current_state = GameState.ENDING_TO_WIN;

					else
						current_state = GameState.ENDING_TO_END;
				}

				break;
			}

			case GameState.ENDING_TO_END:
			{
				playerCharacter.HideHitAnimation ();
				playerCharacter.StopRunningAnimation ();

				gameMessages.ShowEndMessage ();

				// Audio
				AudioController.StopAll();
				AudioController.PlayMusic("MainTheme");

				StartCoroutine("DestroyAllBarrelsAndCoins");

				current_state = GameState.END;
				break;
			}

			case GameState.END_TO_READY:
			{
				gameMessages.ShowTapToStart ();
				gameMessages.HideInstructions ();

				gameMessages.HidePoints ();
				pointsController.Reset ();

				gameMessages.HideEndMessage ();

				current_state = GameState.READY;
				break;
			}

			case GameState.ENDING_TO_WIN:
			{
				playerCharacter.HideHitAnimation ();
				playerCharacter.StopRunningAnimation ();
				
				AudioController.StopAll();
				AudioController.PlayMusic("MainTheme");

				StartCoroutine("DestroyAllBarrelsAndCoins");

				current_state = GameState.WIN;

				break;
			}

			case GameState.WIN:
			{
				// Reshown every frame while the game waits for the tap.
				gameMessages.ShowWinMessage();

				// The tap swaps the win message for the first camera prompt; WIN_CAMERA then waits
				// until a camera click or the screenshot callback sets the next state.
				if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))	
				{
					gameMessages.HideWinMessage();

					gameMessages.ShowCamera1Message();
					current_state = GameState.WIN_CAMERA;
				}
				
				break;
			}

			// Nothing happens here; the only exit is a SetCurrentState call from outside.
			case GameState.WIN_CAMERA:
			{
				break;
			}

			case GameState.WIN_CAMERA_2:
			{
				// Runs every frame until a tap offers a new round.
				gameMessages.HideCamera1Message();
				gameMessages.ShowCamera2Message();

				if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))
					current_state = GameState.WIN_TO_READY;
				break;
			}

			case GameState.WIN_TO_READY:
			{
				StartCoroutine("DestroyAllBarrelsAndCoins");

				gameMessages.HideCamera2Message();

				gameMessages.ShowTapToStart ();
				gameMessages.HideInstructions ();

				gameMessages.HidePoints ();
				// Points reset only when a new round is offered, so the ENDING check still reads
				// the finished round's total.
				pointsController.Reset ();

				gameMessages.HideEndMessage ();

				current_state = GameState.READY;
				break;
			}

		    // Reached only if current_state holds a value outside the enum, because every member
		    // has a case.
		    default:
		        Debug.LogError("ERROR :: " + current_state + " not found!");
		        break;
		}
	}

	/// <summary>
	/// Hides the first camera prompt, then requests the full screenshot; OnScreenShot is the
	/// handler hooked to the screenshot event.
	/// </summary>
	public void GetPicture()
	{
		gameMessages.HideCamera1Message();

		snapShot.GetFullScreenShot();

	}

	private void OnScreenShot(Texture2D tex)
	{
		// Wraps the whole texture in a sprite with a centred pivot; for example, a 1080x1920
		// texture gives a rect from (0,0) to (1080,1920).
		Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		CameraPicturePanelImage.sprite = sprite;

		SetCurrentState(GameState.WIN_CAMERA_2);

	}

	private IEnumerator CleanInputBuffer()
	{
		yield return new WaitForSeconds(1f);
	}

	public void FreezeAllBarrelsAndCoins()
	{
		// The scene is searched on every call, so objects spawned at any time are found, though
		// inactive ones are skipped.
		foreach (EnemyBarrelController barrel in FindObjectsOfType<EnemyBarrelController>())
			barrel.Pause ();

		foreach (CoinController coin in FindObjectsOfType<CoinController>())
			coin.Pause ();
	}

	public void UnfreezeAllBarrelsAndCoins()
	{
		foreach (EnemyBarrelController barrel in FindObjectsOfType<EnemyBarrelController>())
			barrel.Unpause ();

		foreach (CoinController coin in FindObjectsOfType<CoinController>())
			coin.Unpause ();
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so these objects disappear after the current
	/// Update.
	/// </summary>
	public void DestroyAllBarrelsAndCoins()
	{
		foreach (EnemyBarrelController barrel in FindObjectsOfType<EnemyBarrelController>())
			Destroy (barrel.gameObject);

		foreach (CoinController coin in FindObjectsOfType<CoinController>())
			Destroy (coin.gameObject);
	}

	// ---------- public interface ----------
	public bool IsCurrentState(GameState state)
	{
		// Equals on an enum compares the underlying values, the same as ==.
		return current_state.Equals(state);
	}
	
	public void SetCurrentState(GameState new_state)
	{
		// No check is made, so any state can be set from outside; Update acts on it the next time
		// it runs.
		current_state = new_state;
	}
}
