/*
 * Removes a mark deathTime seconds after it appears. If fadeOutSpeed is positive and the material
 * has a _Color property, the alpha first fades at fadeOutSpeed per second.
 */
using UnityEngine;

public class BulletMarkAutoDestruct : MonoBehaviour {

	public float deathTime = 1f;
	private float expireTime;

	public float fadeOutSpeed;

	Material mat;

	void Start () {
		expireTime = Time.time + deathTime;

		if(renderer != null) {
			if(renderer.material != null) {
				mat = renderer.material;
			}
		}
	}
	
	void Update () {
		if(Time.time > expireTime) {
			if(fadeOutSpeed <= 0 || mat == null) {
				Destroy(gameObject);
				return;
			}
			
			if(!mat.HasProperty("_Color")) {
				Destroy(gameObject);
				return;
			}
			
			var col = mat.color;
			// At fadeOutSpeed 2, a fully opaque mark takes about half a second to drop below the
			// 0.01 cutoff.
			col.a = Mathf.MoveTowards(col.a, 0, Time.deltaTime * fadeOutSpeed);
			mat.color = col;

			if(col.a < 0.01f) {
				Destroy(gameObject);
			}
		}
	}
}
