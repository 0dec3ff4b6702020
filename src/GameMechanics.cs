/*
 * Central scene state shared by barriers, zombies, the level manager and the objective. It holds
 * the spawn, zombie, soldier and barrier (Ground) lists, the coin count and its text, and the wave
 * bookkeeping. After a barrier dies, UpdateBarrierList keeps the non-null entries in trans,
 * UpdateGroundList copies that back and retargets every zombie, and UpdateIndex renumbers the
 * barriers. CheckGameCompletion counts kills down to the end of the level. Each special item
 * deducts 1000 coins from save data and mirrors the new total into Coins and the Coin text.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Linq;

public class GameMechanics : MonoBehaviour {

	public static GameMechanics Instance { get; private set; }

	public GameObject[] PlayerPrefabs;

	/// <summary>
	/// Indexed by CurrentLevel - 1, so it needs one entry for each level.
	/// </summary>
	public int[] LevelCompletionCoins;

	public GameObject Victory_target;

	[Header ("UI GameObjects")]
	public GameObject UpgradeScreen;
	public GameObject UpgradeButton;
	public GameObject WaveCleared;
	public Sprite[] UpgradeSprites;

	[HideInInspector]
	public float zombie_stop;

	[Header ("UI Cancel Buttons")]
	public Button Player_Cancel;
	public Button Upgrade_Cancel;
	public Button Barrier_Cancel;

	[Header("Gold Text")]
	public Text Soldier_Gold;
	public Text Barrier_Gold;
	public Text Upgrade_Gold;

	public int Coins;
	public int GameEndCount;
	public int ZombiePerWave;
	public Text Coin;

	[HideInInspector]
	public int MaxDistanceMainObjective;
	[HideInInspector]
	public int MaxDistanceSoldier;
	[HideInInspector]
	public int MaxDistance;

	[HideInInspector]
	public int MinimumCoinUpgrade = 10;


	//Lists
	[HideInInspector]
	public List <Transform> Spawns;
	public List <Transform> Zombie;
	public List <Transform> Soldier;
	public List <Transform> Ground;

	public List <GameObject> Player_Spawns;

	//Main Objective
	public Transform MainObjective;

	//Special Items
	public GameObject Wall_Cutter;
	public GameObject Barrel;

	public GameObject current_Player;
	public GameObject current_Enemy;
	public bool barrel_collide;

	void Awake(){
		if (Instance != null) {
			return;
		}
		Instance = this;
	}




	void Start () {
		Coins = SaveData.Instance.Coins;
	}

	public void SetSpawn(GameObject target){
		Spawns.Add (target.transform);
	}

	public void SetZombie(GameObject target){
		if (!Zombie.Contains (target.transform)) {
			Zombie.Add (target.transform);
			// current_index is the list position at insertion; UpdateZombieIndex renumbers the
			// zombies after removals.
			target.GetComponent<ZombieAI> ().current_index = Zombie.Count - 1;
		}
	}

	public void SetSoldier(GameObject target){
		Soldier.Add (target.transform);
	}

	public void UpdateZombieIndex(){
		for (int i = 0; i < Zombie.Count; i++) {
			Zombie [i].GetComponent<ZombieAI> ().current_index = i;
		}
	}

	public void UpdateIndex(){
		for (int i = 0; i < Ground.Count; i++) {
			Ground [i].GetComponent<Barrier> ().current_index = i;
		}
	}

	public void UpdateZombieTarget(ZombieAI target){
		if (Ground.Count != 0) {
			// FollowTarget is called once per Ground entry in list order, so the final call is for
			// the last barrier. Zombies already attacking the gate are not retargeted.
			for (int i = 0; i < Ground.Count; i++) {
				if (!target.isAttackGate) {
					target.FollowTarget (Ground [i]);
				}
				target.agent.stoppingDistance = 0.75f;
				// MaxDistance is shared by all zombies: it holds the soldier distance while any
				// barrier remains and the objective distance otherwise.
				MaxDistance = MaxDistanceSoldier;
			}
		} else {
			target.FollowTarget (MainObjective);
			target.agent.stoppingDistance = 0.75f;
			MaxDistance = MaxDistanceMainObjective;
		}
	}

	/// <summary>
	/// Applies the same rule as the single-zombie overload to every registered zombie; the
	/// MainObjective branch runs only when Ground is empty.
	/// </summary>
	public void UpdateZombieTarget(){
		for (int i = 0; i < Zombie.Count; i++) {
			for (int j = 0; j < Ground.Count; j++) {
				if (!Zombie [i].GetComponent<ZombieAI> ().isAttackGate) {
					Zombie [i].GetComponent<ZombieAI> ().FollowTarget (Ground [j]);
				}
				Zombie [i].GetComponent<ZombieAI> ().agent.stoppingDistance = 0.75f;
				MaxDistance = MaxDistanceSoldier;
			}
			if (Ground.Count == 0) {
				Zombie [i].GetComponent<ZombieAI> ().FollowTarget (MainObjective);
				Zombie [i].GetComponent<ZombieAI> ().agent.stoppingDistance = 0.75f;
				MaxDistance = MaxDistanceMainObjective;
			}
		}
	}

	/// <summary>
	/// Scratch list that UpdateBarrierList fills and UpdateGroundList consumes. Before the first
	/// fill it is null, and the List copy constructor throws on null.
	/// </summary>
	private List<Transform> trans;
	public void UpdateBarrierList(){
		trans = new List<Transform> ();
		for (int i = 0; i < Ground.Count; i++) {
			// Unity's == reports destroyed objects as null, so this also drops barriers that have
			// already been destroyed.
			if (Ground [i] == null) {
				continue;
			}
			trans.Add (Ground [i]);
		}
	}

	public void UpdateGroundList(){
		Ground = new List<Transform> (trans);
		UpdateZombieTarget ();
	}

	public void CheckGameCompletion(){
		// For example, 3 waves of 5 zombies gives 15. Kills bring the count to 10, 5 and 0, each a
		// multiple of 5, so the banner shows each time, including the final kill. ZombiePerWave
		// must be nonzero, or the modulo throws.
		GameEndCount--;

		if (GameEndCount % ZombiePerWave == 0) {
			WaveCleared.SetActive (true);
			StartCoroutine (WaitForDialogue ());
		}

		if (GameEndCount <= 0) {
			// At zero the level's reward is added to save data and saved before the task
			// completes.
			SaveData.Instance.Coins += LevelCompletionCoins [GameManager.Instance.CurrentLevel - 1];
			GSF_SaveLoad.SaveProgress ();
			GameManager.Instance.TaskComplete ();
		}
	}

	IEnumerator WaitForDialogue(){
		yield return new WaitForSeconds (2f);
		WaveCleared.SetActive (false);
	}

	public void UpdateGoldText(){
		Soldier_Gold.text = string.Empty + Coins;
		Barrier_Gold.text = string.Empty + Coins;
		Upgrade_Gold.text = string.Empty + Coins;
	}



	/// <summary>
	/// Releases the barrel pieces to physics and sets barrel_collide, which arms ColliderTrigger;
	/// ShowHidePopUp is what gates the coin check.
	/// </summary>
	public void Explosive_Barrel (){
		for (int i = 0; i < Barrel.transform.childCount; i++) {
			Barrel.transform.GetChild (i).GetComponent<Rigidbody> ().isKinematic = false;
		}
		barrel_collide = true;
		SaveData.Instance.Coins -= 1000;
		Coins = SaveData.Instance.Coins;
		Coin.text = Coins + string.Empty;
	}

	public void WallCutter (){
		Wall_Cutter.GetComponent<Animator> ().Play ("Wall_Cutter");
		SaveData.Instance.Coins -= 1000;
		Coins = SaveData.Instance.Coins;
		Coin.text = Coins + string.Empty;
	}

	public void Full_Health (){
		MainObjective.GetComponent<MainObjective> ().FullRecovery ();
		SaveData.Instance.Coins -= 1000;
		Coins = SaveData.Instance.Coins;
		Coin.text = Coins + string.Empty;
	}

	/// <summary>
	/// Toggles a special-item popup. When it opens, its button is enabled only with at least 1000
	/// coins. When it closes with 1000 coins or fewer, the button is disabled before hiding.
	/// </summary>
	public void ShowHidePopUp(GameObject special){
		if (special.activeInHierarchy) {
			if (Coins <= 1000) {
				special.GetComponentInChildren<Button>().interactable = false;
			}
			special.SetActive (false);
		} else {
			if (Coins >= 1000) {
				special.GetComponentInChildren<Button>().interactable = true;
			} else {
				special.GetComponentInChildren<Button>().interactable = false;
			}
			special.SetActive (true);
		}
	}

	/// <summary>
	/// The Contains check keeps a barrier that registers twice from appearing twice.
	/// </summary>
	public void AddBarrier(GameObject Target){
		if (!Ground.Contains(Target.transform)) {
			Ground.Add (Target.transform);
		}
	}

	/// <summary>
	/// This does not renumber, so UpdateIndex should follow to keep the Barrier indices matching.
	/// </summary>
	public void RemoveBarrier(int i){
		Ground.RemoveAt (i);
	}
}
