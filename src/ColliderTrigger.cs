/*
 * While barrel_collide is set, kills any Enemy-tagged collider staying in this trigger by zeroing
 * its ZombieAI health and then applying one point of damage.
 */
using UnityEngine;

public class ColliderTrigger : MonoBehaviour {

	void OnTriggerStay(Collider col){
		if (col.gameObject.tag == "Enemy" && GameMechanics.Instance.barrel_collide) {
			col.GetComponent<ZombieAI> ().health = 0;
			col.GetComponent<ZombieAI> ().ApplyDamage (1);
		}
	}
}
