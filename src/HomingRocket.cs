using UnityEngine;

/// <summary>
/// Flies toward targetCharacter and damages it on reaching it, on behalf of creatorCharacter. On a
/// hit, or when lifeTime is over, obj goes back to the pool as inactive.
/// </summary>
public class HomingRocket : MonoBehaviour {

	public float speed = 10;
	public float damage = 20;
	public float lifeTime = 5;
	public float hitDistance = 0.5f;

	[HideInInspector]
	public Character targetCharacter;
	[HideInInspector]
	public GameObject obj;
	[HideInInspector]
	public GameObject creator;
	[HideInInspector]
	public Character creatorCharacter;
	[HideInInspector]
	public float spawnTime;

	void Update() {
		if(targetCharacter == null || Time.time > spawnTime + lifeTime) {
			obj.SetActive(false);
			return;
		}

		Vector3 targetPos = targetCharacter.transform.position;
		transform.rotation = Quaternion.LookRotation(targetPos - transform.position);
		transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);

		if(Vector3.Distance(transform.position, targetPos) <= hitDistance) {
			targetCharacter.DoDamage(damage, creatorCharacter, true);
			obj.SetActive(false);
		}
	}
}
