/*
 * Walks this object between two markers and shows two groups of UI popups in turn. On the first
 * arrival the first group shows for 3 seconds; then the markers are swapped and the walk restarts
 * back the other way. On the second arrival the second group shows, hides, and then AllGUI is
 * turned on.
 */
using UnityEngine;
using System.Collections;

public class lorascript : MonoBehaviour {

	public Transform startMarker;
	public Transform endMarker;
	public float speed = 1.0f;
	/// <summary>
	/// startTime and journeyLength are set by Start, which the first speech coroutine calls again
	/// to restart the walk.
	/// </summary>
	private float startTime;
	private float journeyLength;
	private bool isEndmarker;
	public GameObject Attacker;
	public GameObject AttackSay;
	public GameObject AttackerText;
	public GameObject Defender;
	public GameObject DefendSay;
	public GameObject DefenderText;
	private float CurrDistance;
	private bool attackerSpoke;
	public GameObject AllGUI;

	void Start() {
		startTime = Time.time;
		journeyLength = Vector3.Distance(startMarker.position, endMarker.position);
	}
	
	void Update() {
		// The marker walk only advances while isEndmarker is false.
		if (!isEndmarker)
		{
			// Measured before the move below, so this is the distance from the previous frame's
			// position.
			CurrDistance = Vector3.Distance(transform.position, endMarker.position);
	    	// Distance moved = time * speed.
	    	float distCovered = (Time.time - startTime) * speed;
	    	// Fraction of journey completed = current distance divided by total distance.
	    	float fracJourney = distCovered / journeyLength;

		    // Set our position as a fraction of the distance between the markers.
		    transform.position = Vector3.Lerp(startMarker.position, endMarker.position, fracJourney);
		    // Setting isEndmarker stops both the walk and this check, so each arrival starts one
		    // coroutine only.
		    if (CurrDistance < 1.0f)
			{
				if (!attackerSpoke)
				{
					StartCoroutine ("AttackerSay");
				}
				else
				{
					StartCoroutine ("DefenderSay");
				}
				isEndmarker = true;
			}
		}
	}

	IEnumerator AttackerSay() 
	{
		NGUITools.SetActive (Attacker, true);
		NGUITools.SetActive (AttackSay, true);
		NGUITools.SetActive (AttackerText, true);
		yield return new WaitForSeconds (3);
		// Swapping the markers sends the walk back, and Lerp restarts from the new start marker,
		// which is the old end.
		var temp = startMarker;
		startMarker = endMarker;
		endMarker = temp;
		// Start resets startTime and journeyLength for the reversed trip, and attackerSpoke makes
		// the next arrival run the other coroutine.
		Start ();
		attackerSpoke = true;
		// Cleared last, so Update resumes the walk only after the new trip is set up.
		isEndmarker = false;

		// The popups stay up 2 more seconds while the walk back is under way.
		yield return new WaitForSeconds (2);
		NGUITools.SetActive (Attacker, false);
		NGUITools.SetActive (AttackSay, false);
		NGUITools.SetActive (AttackerText, false);
	}

	IEnumerator DefenderSay() 
	{
		NGUITools.SetActive (Defender, true);
		NGUITools.SetActive (DefendSay, true);
		NGUITools.SetActive (DefenderText, true);
		yield return new WaitForSeconds (3);

		NGUITools.SetActive (Defender, false);
		NGUITools.SetActive (DefendSay, false);
		NGUITools.SetActive (DefenderText, false);
		yield return new WaitForSeconds (1);

		// isEndmarker stays true after this arrival, so the object no longer moves.
		NGUITools.SetActive (AllGUI, true);
	}
}
