/*
 * Sends a citizen running to the object tagged citizenHoldPlace, whose position is read once in
 * Start, and stops it there to idle.
 */
using UnityEngine;

public class AIcitizen : MonoBehaviour {
	private GameObject citizenHoldPlace;
	private NavMeshAgent NavAgent;
	private Vector3 HoldPlace;
	

	// Use this for initialization
	void Start () {
		NavAgent = gameObject.GetComponent<NavMeshAgent>();
		citizenHoldPlace = GameObject.FindGameObjectWithTag("citizenHoldPlace");
		HoldPlace = citizenHoldPlace.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		var dist = Vector3.Distance(transform.position,HoldPlace);
		// Within 2 units the agent is stopped each frame; if it is pushed away, the run resumes.
		if (dist>=2.0f) {
			animation.Play("Run");
			NavAgent.SetDestination(HoldPlace);}
		else
		{
			NavAgent.Stop();
			animation.Play("Idle");
		}
		
	}
}
