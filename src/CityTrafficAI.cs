/*
 * Drives a NavMesh agent between traffic waypoints. Start sends it to a random waypoint from
 * CityTrafficManager, and NextPoint, called by NextTargetAssign triggers, redirects it to the next
 * one.
 */
using UnityEngine;
using UnityEngine.AI;

public class CityTrafficAI : MonoBehaviour {

	public NavMeshAgent Agent;
	public Transform Target;
	// Use this for initialization
	void Start () {
		Agent = gameObject.GetComponent<NavMeshAgent> ();
		Target = CityTrafficManager.Instance.FindNextTarget ();
		Agent.SetDestination (Target.position);
	}
	
	public void NextPoint (Transform Point) {
		Target = Point;
		Agent.SetDestination (Target.position);
	}
}
