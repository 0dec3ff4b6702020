/*
 * Runs the wave loop for a level. Start loads saved progress, gathers spawn points from the
 * children of Spawns and seeds GameMechanics with the kill total, the wave size, the coins and the
 * objective. Nothing spawns until the wave-call button fires EarlyWaveCalled, which pays a bonus,
 * starts a wave and starts a once-a-second WaveTimeCount. That tick opens the call screen at 20
 * seconds, launches the next wave at zero and refreshes the mm:ss text.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine.UI;
using UnityEngine;

public class LevelManager : MonoBehaviour {

	public Transform[] SpawnPoints;

	[Header ("Spawn Data")]
	public GameObject Spawns;

	[Header ("Zombie Prefabs to Spawn")]
	public GameObject[] Zombies;
	public int WaveCount;
	public int ZombiePerWave;

	[Header ("Zombie Respawn Time")]
	public float Zombie_Min_Respawn_Time;
	public float Zombie_Max_Respawn_Time;


	[Header ("Main Objective to Defend")]
	public GameObject MainObjective;

	[Header ("UI Data")]
	public GameObject WaveScreen;
	public Button WaveCall;
	public Text WaveTimerText;
	public Text WaveCountText;
	public GameObject Camera_Transform;
	public GameObject Camera;

	int minutes, seconds, TotalWaveTime,currentWave;

	public int WaveTimer = 30;
	private bool isTimer = true;

	void Start () {
		GSF_SaveLoad.LoadProgress ();
		SpawnPoints = new Transform[Spawns.transform.childCount];
		for (int i = 0; i < Spawns.transform.childCount; i++) {
			SpawnPoints [i] = Spawns.transform.GetChild (i);
		}
		// For example, 3 waves of 5 zombies sets the kill countdown to 15.
		GameMechanics.Instance.GameEndCount = WaveCount * ZombiePerWave;
		GameMechanics.Instance.ZombiePerWave = ZombiePerWave;
		GameMechanics.Instance.Coins = SaveData.Instance.Coins;
		GameMechanics.Instance.Coin.text = string.Empty + SaveData.Instance.Coins;
		GameMechanics.Instance.MainObjective = MainObjective.transform;
		// TotalWaveTime keeps the configured interval, while WaveTimer becomes the live countdown,
		// starting at 0.
		TotalWaveTime = WaveTimer;

		WaveTimer = 0;
		WaveCountText.text = "WAVES " + currentWave + " / " + WaveCount;
		WaveCall.onClick.AddListener(() => {EarlyWaveCalled();});

	}

	void EarlyWaveCalled(){
		WaveScreen.SetActive (false);
		WaveCall.interactable = false;
		// The bonus is two coins per remaining second: calling with 25 seconds left adds 50, and
		// the first call, made at 0, adds nothing.
		SaveData.Instance.Coins += WaveTimer * 2;
		GameMechanics.Instance.Coins = SaveData.Instance.Coins;
		GameMechanics.Instance.Coin.text = string.Empty + GameMechanics.Instance.Coins;
		// An early call gives the next interval 10 extra seconds; WavesLeft below may override
		// this on the last wave.
		WaveTimer = TotalWaveTime + 10;
		WavesLeft ();
		SpawnZombies ();
		// isTimer starts InvokeRepeating only once, so repeated early calls don't stack ticks.
		if (isTimer) {
			InvokeRepeating ("WaveTimeCount", 0, 1);
			isTimer = false;
		}
	}


	void SpawnZombies(){
		StartCoroutine (SpawnDelay (Zombie_Min_Respawn_Time, Zombie_Max_Respawn_Time));
		Camera.transform.position = Camera_Transform.transform.position;
	}

	IEnumerator SpawnDelay(float Zombie_Min_Respawn_Time, float Zombie_Max_Respawn_Time){
		// Each spawn waits 2 seconds plus a random delay between the min and max, and cycles
		// through spawn points with i modulo their count. The pool named "WD" must exist.
		for (int i = 0; i < ZombiePerWave; i++) {
			yield return new WaitForSeconds (2f);
			yield return new WaitForSeconds (UnityEngine.Random.Range (Zombie_Min_Respawn_Time, Zombie_Max_Respawn_Time));
			PoolManager.Pools ["WD"].Spawn (Zombies [Random.Range (0, Zombies.Length)], SpawnPoints [i % SpawnPoints.Length].position, Quaternion.identity);
		}
	}

	private void WaveTimeCount(){
		// At 20 seconds the call screen opens for an early call.
		if (WaveTimer == 20) {
			WaveScreen.SetActive (true);
			WaveCall.interactable = true;
		}
		if (WaveTimer == 0) {
			WaveScreen.SetActive (false);
			// Refilled before the decrement below, so with 30 the display reads 00:29 right after
			// a wave starts.
			WaveTimer = TotalWaveTime;
			WaveCall.interactable = false;
			SpawnZombies ();
			WavesLeft ();
		}
		WaveTimer--;
		// For example, a WaveTimer of 75 shows as 01:15.
		minutes = WaveTimer / 60;
		seconds = WaveTimer % 60;
		WaveTimerText.text = "<size=48>" + minutes.ToString("00")+":"+seconds.ToString("00")+"</size>";
	}

	private void WavesLeft(){
		if (currentWave < WaveCount) {
			currentWave++;
			// When the last wave starts, WaveTimer is parked far above 20 and 0, so neither the
			// call screen nor another wave triggers. It runs after each refill, so the parked
			// value wins.
			if (currentWave == WaveCount) {
				WaveTimer = 9999999;
			}
			WaveCountText.text = "WAVE: " + currentWave + " / " + WaveCount;
		}
	}
}
