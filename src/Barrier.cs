/*
 * A placed barrier that registers itself in GameMechanics' Ground list on Start, scales its health
 * by the current level and charges its coin price from save data. Damage counts health down. At
 * zero it spawns the broken-wall effect, waits three seconds, then leaves Ground, has the list and
 * its indices rebuilt, and destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class Barrier : MonoBehaviour {

	public float health;
	public float Damage_Distance;
	public int current_index;
	public GameObject broken_wall;
	public float TotalHealth;

	private void Start(){
		GameMechanics.Instance.AddBarrier (gameObject);
		GameMechanics.Instance.UpdateIndex ();
		GameMechanics.Instance.UpdateZombieTarget ();
		// For example, health 100 at level 3 becomes 300, which TotalHealth then keeps as the
		// maximum.
		health = health * GameManager.Instance.CurrentLevel;
		TotalHealth = health;
		GameMechanics.Instance.zombie_stop = Damage_Distance;
		// The object's name must parse as an integer, since it serves both as the character meta
		// ID and as the index into CharacterIDs; a non-numeric name throws FormatException.
		SaveData.Instance.Coins -= GameMeta.GetCharacterMeta (int.Parse (gameObject.name), SaveData.Instance.CharacterIDs[int.Parse(gameObject.name)].UpgradeID).CharacterAttributes.CoinsPrice;
		GameMechanics.Instance.Coins = SaveData.Instance.Coins;
		GameMechanics.Instance.Coin.text = string.Empty + SaveData.Instance.Coins;
	}

	public void GetDamage(float damage){
		// Once health has reached zero, later hits return here, so only one destroy coroutine
		// starts.
		if (health <= 0) return;
		health -= damage;
		if (health <= 0) {
			StartCoroutine (WaitForDestroy (3f));
		}
	}
		
	IEnumerator WaitForDestroy(float time){
		if (broken_wall != null)
		Instantiate (broken_wall, transform.position, Quaternion.identity);
		yield return new WaitForSeconds (time);
		Destroy ();
	}

	void Destroy(){
		if (GameMechanics.Instance.Ground.Contains (this.transform)) {
			// The removal goes by stored index rather than by reference, so current_index must
			// have been kept in step through UpdateIndex.
			GameMechanics.Instance.Ground.RemoveAt (current_index);
		}
		// UpdateBarrierList must run before UpdateGroundList, because the second copies the
		// filtered list the first builds and then retargets the zombies.
		GameMechanics.Instance.UpdateBarrierList ();
		GameMechanics.Instance.UpdateGroundList ();
		GameMechanics.Instance.UpdateIndex ();
		Destroy (gameObject);
	}
}
