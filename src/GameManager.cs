using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Level state shared by the scripts, and the level-complete and level-failed screens.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager Instance { get; private set; }

	public int CurrentLevel = 1;
	public bool isMove;
	public NavMeshAgent currentSoldier;

	[Header ("UI Screens")]
	public GameObject LevelComplete;
	public GameObject LevelFailed;

	void Awake(){
		if (Instance != null) {
			return;
		}
		Instance = this;
	}

	public void TaskComplete(){
		LevelComplete.SetActive (true);
	}

	public void GameLoose(int reason){
		LevelFailed.SetActive (true);
	}
}
