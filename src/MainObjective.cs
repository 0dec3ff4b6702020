/*
 * The defended structure. Its health scales with the level and shows as a percentage in Healths.
 * At zero it shows the broken model, hides its own mesh and the spawn points, destroys every
 * soldier and sends every zombie to its victory target. A second later it reports the loss and
 * destroys itself, while FullRecovery restores full health.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class MainObjective : MonoBehaviour {

	public float health;
	public float Damage_Distance;
	public GameObject SpawnPoints;
	public GameObject broken_wall;
	public float TotalHealth;

	[Header ("Health Attributes")]
	public Text Healths;

	void Start(){
		health = health * GameManager.Instance.CurrentLevel;
		TotalHealth = health;
		// This always reads 100% here, since health equals TotalHealth.
		Healths.text = Mathf.Round(health / TotalHealth * 100f) +"%";
		GameMechanics.Instance.zombie_stop = Damage_Distance;
	}

	public void GetDamage(float damage){
		if (health <= 0) return;
		health -= damage;
		// The text updates only while health is non-negative. For example, 150 of 300 shows 50%,
		// and a hit below zero leaves the last shown value.
		if (health >= 0) {
			Healths.text = Mathf.Round(health / TotalHealth * 100f) + "%";
		}
		if (health <= 0) {
			StartCoroutine (WaitForDestroy (1f));
		}
	}

	IEnumerator WaitForDestroy(float time){
		broken_wall.SetActive (true);
		GetComponentInChildren<MeshRenderer> ().enabled = false;
		SpawnPoints.SetActive (false);
		// Soldiers are destroyed here but stay in the Soldier list.
		for (int i = 0; i < GameMechanics.Instance.Soldier.Count; i++) {
			Destroy (GameMechanics.Instance.Soldier [i].gameObject);
		}

		for (int i = 0; i < GameMechanics.Instance.Zombie.Count; i++) {
			GameMechanics.Instance.Zombie [i].GetComponent<ZombieAI> ().VictoryTarget ();
		}


		yield return new WaitForSeconds (time);
		Destroy ();
	}
		
	void Destroy(){
		GameManager.Instance.GameLoose (0);
		Destroy (gameObject);
	}

	public void FullRecovery(){
		health = TotalHealth;
		Healths.text = Mathf.Round(health / TotalHealth * 100f) + "%";
	}

}
