/*
 * Holds a Zombie_Parent reference and a private Zombies array under inspector headers, with no
 * behaviour of its own.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour {

	[Header ("Zombie Manager")]
	public GameObject Zombie_Parent;

	[Header ("Player Manager")]
	private GameObject[] Zombies;


	// Use this for initialization
	void Start () {
		
	}



}
