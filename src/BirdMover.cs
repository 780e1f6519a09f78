/*
 * Flies the bird in straight lines between random points on the y = 0 plane, turning to face each
 * point when it is chosen.
 */
using UnityEngine;

public class BirdMover : MonoBehaviour {
	
	public float speed;
	private Vector3 target;
	// Use this for initialization
	void Start () {
		target = NewTarget();
	}
	
	void FixedUpdate()
	{
		// speed is in units per second; inside FixedUpdate, deltaTime is the fixed step.
		float step = speed * Time.deltaTime;
		if (Vector3.Distance(transform.position, target) < 3.0f) 
		{
			target = NewTarget();
		}
		transform.position = Vector3.MoveTowards(transform.position, target, step);
	}
	
	Vector3 NewTarget()
	{
		// X falls between -15000 and 5000 and Z between -3000 and 6000.
		float randomX = Random.Range(5000.0f,-15000.0f);
		float randomZ = Random.Range(-3000.0f,6000.0f);
		Vector3 temp = new Vector3(randomX,0,randomZ);
		transform.LookAt(temp);
		return temp;
	}		

}
