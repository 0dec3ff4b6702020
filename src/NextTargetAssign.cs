/*
 * When a collider on layer 9 enters this trigger, its CityTrafficAI is sent to a random waypoint
 * from CityTrafficManager.
 */
using UnityEngine;

public class NextTargetAssign : MonoBehaviour {
	
	void OnTriggerEnter(Collider col){
		if (col.gameObject.layer == 9) {
			col.GetComponent<CityTrafficAI> ().NextPoint (CityTrafficManager.Instance.FindNextTarget ());
		}
	}
}
