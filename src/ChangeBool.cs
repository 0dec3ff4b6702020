/*
 * Any collider on layer 10 that enters this trigger is marked as attacking the gate; its object
 * needs a ZombieAI.
 */
using UnityEngine;

public class ChangeBool : MonoBehaviour {

	void OnTriggerEnter(Collider col){
		if (col.gameObject.layer == 10) {
			col.GetComponent<ZombieAI> ().isAttackGate = true;
		}
	}
}
