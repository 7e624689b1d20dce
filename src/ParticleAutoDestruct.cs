using UnityEngine;

public class ParticleAutoDestruct : MonoBehaviour {

	void Start()
	{
		spawnTime = Time.time;
	}
	
	void Update () {
	
		if(particleSystem == null)
		{
			enabled = false;
			return;
		}
	
		if (!particleSystem.IsAlive())
		{
			Destroy(gameObject);
		}
		// disableColliderTime is an offset from spawn; the default -1 leaves the collider on.
		if(disableColliderTime != -1 && collider != null && Time.time > spawnTime + disableColliderTime)
		{
			collider.enabled = false;
		}
	}
	
	float spawnTime = 0;
	public float disableColliderTime = -1;
}
