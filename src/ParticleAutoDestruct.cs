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
		// disableColliderTime is an offset from spawn; at the default -1 the collider is switched
		// off from the first frame after Start.
		if(spawnTime != -1 && collider != null && Time.time > spawnTime + disableColliderTime)
		{
			collider.enabled = false;
		}
	}
	
	float spawnTime = 0;
	public float disableColliderTime = -1;
}
