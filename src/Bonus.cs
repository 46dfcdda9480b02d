/*
 * Drives one collectible that slides toward a fixed end depth while the game runs, then disappears
 * either at the end point or when the character touches it, playing particles and, for power-ups,
 * a rising fading "+1" marker. The object's name sets its behaviour: names starting "Muffin" get a
 * random texture, and names starting "PowerUp" keep their own start position and do not spin.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class Bonus : MonoBehaviour 
{		
	public Transform BonusManagerT;
	public Transform end;
	public Material mainMaterial;

	public Texture muffinVanilla;
	public Texture muffinChocolate;

	public ParticleSystem ps;
	public Renderer renderer;
	public Collider collider;
	public GameObject plusOneGO;

	protected Vector3 endPos;

	void Awake()
	{
		if (gameObject.name.StartsWith ("Muffin") && renderer != null) {
			// Range with int arguments excludes the upper bound, so random is 0 or 1, an even pick
			// between the two textures on material slot 1.
			int random = UnityEngine.Random.Range (0, 2);
			if (random == 0) {
				renderer.materials [1].mainTexture = muffinVanilla;
			} else {
				renderer.materials [1].mainTexture = muffinChocolate;
			}
		}
	}

	void Start()
	{
		collider.enabled = true;
		if (!gameObject.name.StartsWith ("PowerUp")) {
			transform.position = BonusManagerT.transform.position;
		}
		// Only z comes from end, so the bonus travels in a straight line along its lane.
		endPos = new Vector3 (transform.position.x, transform.position.y, end.position.z);
		if (PlayerPrefs.GetInt ("ValreZaIsGold", 0) == 1 && renderer != null) {
			renderer.material = MainManager.goldMaterial;
		}
	}

	void EndBonus()
	{
		Destroy (gameObject);
	}

	void Update()
	{
		if (MainManager.isPlaying) {
			if (MainManager.numberTranslationVelocity > 1.0f) {
				// With velocity 20 and a 0.05 s frame the step is 1 unit, and MoveTowards never
				// overshoots endPos.
				float distCovered = Time.deltaTime * MainManager.numberTranslationVelocity;
				transform.position = Vector3.MoveTowards (transform.position, endPos, distCovered);
			}
			if (!gameObject.name.StartsWith ("PowerUp")) {
				transform.Rotate (Vector3.up * Time.deltaTime * -50.0f);
			}
		}

	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.name == "ObstaclesEndPoint") {
			EndBonus ();
		} else if(coll.gameObject.tag == "CharacterCollider") {
			HitBonus ();
		}
	}

	void HitBonus()
	{
		// Disabling the collider first stops a second trigger from scoring the same bonus.
		collider.enabled = false;
		if (gameObject.name.StartsWith ("PowerUp")) {
			ps.Play ();
			renderer.enabled = false;
			Destroy (transform.Find ("PowerUp").gameObject);
			Destroy (transform.Find ("InnerPowerUp").gameObject);
			
			Destroy (gameObject, 3);

			plusOneGO.SetActive (true);
			plusOneGO.transform.DOLocalMoveY (plusOneGO.transform.localPosition.y + 5.0f, 2.0f);
			plusOneGO.GetComponent <Renderer>().material.DOFade (0.0f, 2.0f);
		} else {

			if (PlayerPrefs.GetInt ("ValreZaIsGold", 0) == 1) {
				ps.startColor = new Color (0.81f, 0.68f, 0.0f);
			}

			ps.Play ();
			renderer.enabled = false;
			// The 3 s delay lets the particles play after the mesh is hidden.
			Destroy (gameObject, 3);
		}
	}

	public void ChangeFromGold()
	{
		renderer.material = mainMaterial;
	}
}
