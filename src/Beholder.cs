/*
 * Drives a turret-like character that fires homing rockets at up to three nearby characters, one
 * per spawn point, found through the AI manager's target search. It finds its Character and
 * CharacterAI on the first running frame and disables itself if either is missing. Its eyeball
 * turns toward whoever last damaged it. LateUpdate holds the body at minHeight while alive by
 * making the rigidbody kinematic.
 */
using UnityEngine;

public class Beholder : MonoBehaviour {
	private Character character;
	private CharacterAI ai;
	public float minHeight;

	public Transform eyeballTrans;
	private Character characterTarget;
	private float lastFireTime;

	/// <summary>
	/// Used as the minimum number of seconds between volleys.
	/// </summary>
	public float maxFireRate = 8;
	public GameObject projectilePrefabObj;
	public Transform rocketSpawn_1;
	public Transform rocketSpawn_2;
	public Transform rocketSpawn_3;
	
	// Update is called once per frame
	void Update () {
		if(Managers.gameManager == null) {
			return;
		}
		
		if(Managers.gameManager.state != GameState.game) {
			return;
		}
		
		if(Managers.gameTypeController.state != GameTypeState.running) {
			return;
		}

		if(ai == null) {
			character = GetComponent<Character>();
			if(character == null) {
				Debug.LogWarning("Beholder could NOT get character!");
				enabled = false;
				return;
			}

			if(character.ai == null) {
				Debug.LogWarning("Beholder does NOT have AI");
				enabled = false;
				return;
			}
			
			ai = character.ai;
		}

			if(Time.time > lastFireTime+maxFireRate) {
				var closestChars = Managers.aiManager.FindClosestCharacter(character);
				
				// The closest targets go to spawn points 1, 2 and 3 in order, so with two
				// candidates only the first two fire. The timer resets only when a target exists,
				// so the Beholder fires as soon as one appears.
				if(closestChars.Count > 0) {
					FireRocket(rocketSpawn_1.position, closestChars[0]);
					if(closestChars.Count > 1) {
						FireRocket(rocketSpawn_2.position, closestChars[1]);
						if(closestChars.Count > 2) {
							FireRocket(rocketSpawn_3.position, closestChars[2]);
						}
					}
					
					lastFireTime = Time.time;
				}
			}

		if(character.lastDamageCreator != null) {
			Quaternion lookAt = Quaternion.LookRotation(character.lastDamageCreator.transform.position-eyeballTrans.position);
			// Lerping by deltaTime times 2 eases the eyeball toward the attacker instead of
			// snapping to it.
			eyeballTrans.rotation = Quaternion.Lerp(eyeballTrans.rotation, lookAt, Time.deltaTime*2);
		}
	}

	void FireRocket(Vector3 fromPosition, Character atCharacter) {
		// Projectiles come from the weapon manager and are placed and activated here. A null
		// result skips the shot.
		GameObject newRocketObj = Managers.weaponManager.GetProjectile(projectilePrefabObj);
		if(newRocketObj == null) {
			return;
		}
		
		newRocketObj.transform.position = fromPosition;
		newRocketObj.SetActive(true);
		
		HomingRocket rocket = newRocketObj.GetComponent<HomingRocket>();
		rocket.targetCharacter = atCharacter;
		rocket.obj = newRocketObj;
		rocket.creator = gameObject;
		rocket.creatorCharacter = character;
		rocket.spawnTime = Time.time;
	}

	void LateUpdate() {
		if(Managers.gameManager == null) {
			return;
		}
		
		if(Managers.gameManager.state != GameState.game) {
			return;
		}
		
		if(character == null) {
			return;
		}
		// While alive and below minHeight, framePos, the transform and the rigidbody are all set
		// to minHeight and physics is frozen. Otherwise gravity is restored, so a dead Beholder
		// falls.
		if(character.framePos.y < minHeight && character.health > 0) {
			character.framePos.y = minHeight;
			transform.position = new Vector3(transform.position.x, minHeight, transform.position.z);
			rigidbody.MovePosition(new Vector3 (transform.position.x, minHeight, transform.position.z) );
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
		}
		else {
			rigidbody.useGravity = true;
			rigidbody.isKinematic = false;
		}
	}
}
