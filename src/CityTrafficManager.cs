/*
 * Collects its direct children as traffic waypoints in Awake and hands out a random one on
 * request; only the first manager to wake becomes Instance.
 */
using UnityEngine;

public class CityTrafficManager : MonoBehaviour {

	public static CityTrafficManager Instance { get;private set;}

	public Transform[] WayPoints;

	void Awake() {
		if(Instance == null) {
			Instance = this;
		}

		WayPoints = new Transform[transform.childCount];

		for (int i = 0; i < WayPoints.Length; i++) {
			WayPoints [i] = transform.GetChild (i);
		}
	}

	public Transform FindNextTarget(){
		// Random.Range with int arguments excludes the maximum, so rand runs from 0 to Length - 1;
		// with no children this throws IndexOutOfRangeException.
		int rand = Random.Range (0, WayPoints.Length);
		return WayPoints [rand];
	}
}
