using UnityEngine;
using System.Collections;

//Spawn an enemy every specified interval
public class Spawner : MonoBehaviour {
	public EnemyHealth enemy;
	public float spawnInterval = 3f;
	// Use this for initialization
	void Awake () {	
	}

	void Start() {
		StartCoroutine(SpawnEnemy());
	}
	
	/// <summary>
	/// Spawns one enemy every spawnInterval seconds for as long as the spawner exists; each pass
	/// starts a fresh coroutine.
	/// </summary>
	IEnumerator SpawnEnemy() {
		yield return new WaitForSeconds(spawnInterval);
		Instantiate(enemy, transform.position, transform.rotation);
		//Chain up the coroutine
		StartCoroutine(SpawnEnemy());
	}
}
