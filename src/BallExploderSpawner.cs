/*
 * Keeps at most one ball from ballPrefab in play at this spawner's position while a game round is
 * running. When the current ball is gone, Update starts a coroutine that waits respawnTime seconds
 * and spawns a new ball with a random rotation. Meanwhile waitForSpawn stops Update from starting
 * a second wait.
 */
using UnityEngine;
using System.Collections;

public class BallExploderSpawner : MonoBehaviour {
	public GameObject ballPrefab;
	private GameObject currentBallObj;
	
	public float respawnTime;
	private bool waitForSpawn;

	// Update is called once per frame
	void Update () {
		if(Managers.gameManager.state != GameState.game) {
			return;
		}
		
		if(Managers.gameTypeController.state != GameTypeState.running) {
			return;
		}

		if(ballPrefab == null) {
			return;
		}

		// A destroyed ball tests as null here, which lets a respawn begin.
		if(currentBallObj != null) {
			return;
		}

		if(waitForSpawn) {
			return;
		}

		StartCoroutine(SpawnBall());
	}

	IEnumerator SpawnBall() {
		waitForSpawn = true;
		yield return new WaitForSeconds(respawnTime);
		currentBallObj = Instantiate(ballPrefab, transform.position, transform.rotation) as GameObject;
		currentBallObj.transform.localEulerAngles = new Vector3(Random.value, Random.value, Random.value) * 360;
		waitForSpawn = false;
	}
}
