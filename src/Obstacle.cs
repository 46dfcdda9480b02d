/*
 * Moves an obstacle toward a point at the end transform's z while MainManager reports play, and
 * spins it according to its name prefix. When the ValreZaIsGold preference is 1, it switches to
 * gold materials. Reaching ObstaclesEndPoint destroys it. Touching a CharacterCollider-tagged
 * object hides it, plays its particles, and destroys it after one particle lifetime.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

	public Transform characterT;
	public Transform obstaclesManagerT;

	public Transform end;

	public Material[] materials;

	protected Vector3 endPos;
	protected ParticleSystem ps;
	protected Renderer renderer;
	protected Collider collider;

	// Use this for initialization
	
	void Awake ()
	{
		// Components are cached once here for Start and HitObstacle; each one is null if the
		// object lacks it.
		ps = gameObject.GetComponent<ParticleSystem>();
		renderer = gameObject.GetComponent<Renderer>();
		collider = gameObject.GetComponent<Collider>();
	}

	void Start ()
	{
		collider.enabled = true;

		// obstacle end pos position
		endPos = new Vector3 (transform.position.x, transform.position.y, end.position.z);

		if (PlayerPrefs.GetInt("ValreZaIsGold", 0) == 1)
		{
			Material[] newMaterials = new Material[renderer.materials.Length];
			
			// Every slot gets the same gold material and the slot count is kept, so three
			// materials become three references to MainManager.goldMaterial.
			for (int i = 0; i < newMaterials.Length; ++i)
				newMaterials[i] = MainManager.goldMaterial;

			renderer.materials = newMaterials;
		}


	}

	void EndObstacle()
	{
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (MainManager.isPlaying)
		{

			// move obstacle for numberTranslationVelocity 
			if (MainManager.numberTranslationVelocity > 1)
			{
				float speed = Time.deltaTime * MainManager.numberTranslationVelocity;
				transform.position = Vector3.MoveTowards (transform.position, endPos, speed);
			}

			if (gameObject.name.StartsWith ("tennis"))
			{
				transform.Rotate (-Vector3.up * Time.deltaTime * 150);
			}

			if (gameObject.name.StartsWith ("football"))
			{
				transform.Rotate (Vector3.right * Time.deltaTime * 150);
			}

			if (gameObject.name.StartsWith ("scherma"))
			{
				transform.Rotate (-Vector3.forward * Time.deltaTime * 70);
			}

		}
	}

	void OnTriggerEnter (Collider coll)
	{
		if (coll.gameObject.name == "ObstaclesEndPoint")
		{
			EndObstacle();
		}

		else if (coll.gameObject.tag == "CharacterCollider")
		{
			HitObstacle ();
		}
	}

	void HitObstacle()
	{
		// Turning the collider off first stops another trigger from running this again while the
		// particles play.
		collider.enabled = false;

		Debug.Log ("Obstacle :: HitObstacle :: " + gameObject.name + " | " + ps.startLifetime);

		if (PlayerPrefs.GetInt("ValreZaIsGold", 0) == 1)
		{
			ps.startColor = new Color (0.81f, 0.68f, 0f);//gold
		}
		
		ps.Play ();

		renderer.enabled = false;

		Destroy (gameObject, ps.startLifetime);
	}

	public void ChangeFromGold()
	{
		renderer.materials = materials;
	}
}
