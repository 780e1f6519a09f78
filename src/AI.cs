/*
 * Drives a melee unit. At start it orders every object tagged Waypoint by distance from its spawn
 * point, then walks that list while it has no target and searches the target layer with a widening
 * sphere. Once it has a target it chases it; within 2 units it stops, faces the target and, after
 * a random reload delay, runs the attack coroutine, which deals damage and sets the delay again.
 * The AttackPlay and findtargetinvoker flags keep only one attack coroutine and one search chain
 * running at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI : MonoBehaviour {
	
	private Transform transform;
	public Transform currenttarget;
	private Vector3 endpoint;
	private Vector3 currentpos;
	private float startTime;
	private float distance;
	private float reloadTimer;
	public float damage = 5.0f;
	public float reloadCooldown = 2.0f; 
	public float attackradius = 20.0f; 
	/// <summary>
	/// Divides attackradius to size the search sphere. It counts down from 5 to 1 so the search
	/// grows outward: a radius of 20 gives spheres of 4, 5, 6.67, 10 and 20.
	/// </summary>
	private int FindCoeff = 5;
	public LayerMask FindTargetOnLayer;//PlayersLayer
	private NavMeshAgent NavAgent;//to find the target
	private GameObject[] Waypoints;
	private int step=0;
	/// <summary>
	/// True while a search is running or scheduled by Invoke, so Update does not start a second
	/// one.
	/// </summary>
	private bool findtargetinvoker = false;
	public bool isEnemy = false; 
	/// <summary>
	/// False while AttackMaster runs, so Update cannot start overlapping attacks.
	/// </summary>
	private bool AttackPlay = true;
	public float DelayPreDamage = 0.5f,DelayAfterDamage = 0.5f;
	
	void Awake ()
	{
		transform = gameObject.transform;
	}
	
	// Use this for initialization
	void Start () {
		
		startTime =Time.time;
		NavAgent = gameObject.GetComponent<NavMeshAgent>();
		// Gives a short random wait before the first strike.
		reloadTimer = Random.Range(0.1f,0.4f);
		if (isEnemy)
		{
			// The scaling is read once here, so later changes to agression do not affect this
			// unit.
			damage = damage * globalcontroller.agression;
		}
		//sorting 
		findmyway();
		
		}
	
	// Update is called once per frame
	void Update () {
		if (currenttarget==null)
		{
			if (step<Waypoints.Length)
			{
				// A waypoint counts as reached at its parent's position. Within 2 units the next
				// waypoint in the sorted list becomes the destination, and after the last one the
				// unit idles.
				var destpoint = Waypoints[step].transform.parent.position;
              	NavAgent.SetDestination(destpoint);
			    var tempDistance = Vector3.Distance(destpoint,transform.position);
				if (tempDistance<2.0f) step++;
				animation.Play("Run");
			}
			else
				animation.Play("Idle");
			if (!findtargetinvoker)
				findtarget();
		}
		
		else if (currenttarget != null)
		
		{
			
			currentpos = transform.position;
		    endpoint = currenttarget.position;
				distance = Vector3.Distance(currentpos, endpoint);

				if (distance > 2.0f)
				{ 
					
					NavAgent.SetDestination(endpoint);
					animation.Play("Run");
				}
			

				else if (distance <= 2.0f)
				{
					// When in range, the unit stops, turns to face the target and idles while the
					// reload timer runs down; AttackMaster sets the timer again after each strike.
					NavAgent.Stop();
					Vector3 targetVector = endpoint - transform.position;
					Quaternion lookRotation = Quaternion.LookRotation(targetVector);
					transform.rotation = lookRotation;
					if (reloadTimer >0)
					{
						animation.Play("Idle");
						reloadTimer-=Time.deltaTime;
					}
					if (reloadTimer <= 0 && AttackPlay == true)
					{
						
						StartCoroutine("AttackMaster");
						AttackPlay = false;					
				
					}
				}
			
			
		}
		}
	
	
	IEnumerator AttackMaster()
		{			
			// Random.Range on ints excludes the upper bound, so this picks 1 or 2.
			switch(Random.Range(1,3))
			{	case 1:
				animation.Play("Attack");
				break;
				case 2:
				animation.Play("Attack2");
				break;
			}
				yield return new WaitForSeconds(DelayPreDamage);
				audio.Play();
				// distance is the value Update stored on its last frame. The 3-unit check is
				// looser than the 2-unit attack range, so a hit still lands if the target moved
				// slightly during the wind-up.
				if (distance < 3f && currenttarget != null)
				{	
					currenttarget.SendMessage("ApplyDamage", damage);
					currenttarget.SendMessage("AttackerTrans",transform);
				}
				yield return new WaitForSeconds(DelayAfterDamage);
				// With the default cooldown of 2, the next delay falls between 1.8 and 2.2
				// seconds.
				reloadTimer = Random.Range (reloadCooldown-0.2f, reloadCooldown+0.2f);
				AttackPlay = true;
	}
	private void findmyway()
	{
		Waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
		// This is a selection sort: each pass swaps the nearest remaining waypoint into slot a,
		// leaving the list ordered nearest-first from the start position.
		for (int a=0 ; a<Waypoints.Length ; a++)
		   {int minindex = a; //index of the smallest elemnts
		 	var mindist = Vector3.Distance(Waypoints[minindex].transform.parent.position,transform.position); //minimial distance
			   for (int b=a+1; b<Waypoints.Length ; b++)
		   		{
					float dist = Vector3.Distance(Waypoints[b].transform.parent.position,transform.position);
					if (dist < mindist)
					{
						minindex = b;
						mindist = dist;
					}
				}
				GameObject tempWp = Waypoints[a];
				Waypoints[a]=Waypoints[minindex];
				Waypoints[minindex]=tempWp;
			}		
		
	}
	private void findtarget()
	{
		findtargetinvoker = true;
		Collider[] found = Physics.OverlapSphere(transform.position,attackradius/FindCoeff,FindTargetOnLayer.value);
		if (found.Length == 0 )
		{
			// If nothing is found, the search widens the sphere and retries at once. After the
			// full radius it resets and retries a second later, with findtargetinvoker still set.
			if (FindCoeff > 1)
				{FindCoeff-=1;
				findtarget();}
			else
			{
				FindCoeff = 5;
				Invoke("findtarget",1.0f);
			}		
		}
		else
		{
			Transform tr;
			Transform minTr = null;
			Vector3 currentPos = transform.position;
			float minDist = float.MaxValue;
			float dist;
            foreach(Collider col in found)
            {
                tr = col.transform;
                dist = Vector3.Distance(currentPos,tr.position);
                // Keeps the nearest transform within attackradius. If none qualifies, minTr stays
                // null and Update starts a fresh search next frame.
                if (dist < attackradius && dist < minDist)
                {
                    minTr = tr;
                    minDist = dist;
                }
            }
			FindCoeff = 5;
			currenttarget = minTr;
			findtargetinvoker = false;
		}
	}
}
