/*
 * A ball that damages the first living Player-tagged Character it touches, pushes that character
 * away, and replaces itself with the explodeObjs effects. When maxExistTime is zero or more, it
 * also explodes on its own once that many seconds have passed since Start.
 */
using UnityEngine;

public class BallExploder : MonoBehaviour {

	public GameObject[] explodeObjs;

	public float damage = 1f;
	public float maxExistTime = -1;

	public bool doPhysics = true;
	public float physicsMultiplier = 1.0f;

	float creationTime;

	void Start() {
		creationTime = Time.time;
	}

	void Update() {
		if(maxExistTime < 0) {
			return;
		}

		if(Time.time > creationTime+maxExistTime) {
			Explode();
		}
	}

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag != "Player") {
			return;
		}
		
		Character character = other.gameObject.GetComponent<Character>();
		if(character == null) {
			return;
		}
		
		if(character.health <= 0) {
			return;
		}
		
		character.DoDamage(damage, null, true);
		
		Explode();

		// The push points from the ball toward the character, with strength damage times
		// physicsMultiplier. Destroy in Explode takes effect only at the end of the frame, so this
		// still runs.
		if(other.gameObject.tag == "Player" && doPhysics) {
			if(other.gameObject.rigidbody) {

				other.gameObject.rigidbody.AddForce((other.gameObject.transform.position-transform.position).normalized * (damage*physicsMultiplier) );
			}
		}
	}

	private void Explode() {
		foreach(GameObject obj in explodeObjs) {
			GameObject newObj = Instantiate(obj, transform.position, transform.rotation) as GameObject;
			if(newObj.particleSystem) 
				newObj.particleSystem.Play();
		}

		Destroy(gameObject);
	}
}
