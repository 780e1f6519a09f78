/*
 * Produces citizens on a timer and turns them into warriors on click. While currwar differs from
 * maxwar, Update keeps a one-second Invoke of counttime2 pending; when time2 passes 3, addwar
 * raises currwar and spawns a citizen. OnClick spends one, replaces a tagged citizen with a
 * WarriorType behind a short effect, and reports it to the statistics object.
 */
using UnityEngine;
using System.Collections;

public class warriorspawn : MonoBehaviour {

	public int maxwar = 1;
	private int time2;
	public UILabel maxWarLabel;
	public UILabel currWarLabel;
	public int currwar;
	public GameObject WarRespProgressBar;
	public GameObject WarriorType;
	public GameObject Citizen;
	private GameObject findcitizen;
	private Vector3 citizenPos;
	public GameObject spawnFX;
	private GameObject citizenHoldPlace;
	private Vector3 HoldPlace;
	private TweenColor tween;
	private GameObject stats;

	void Start () 
	{
		citizenHoldPlace = GameObject.FindGameObjectWithTag("citizenHoldPlace");
		HoldPlace = citizenHoldPlace.transform.position;
		tween = gameObject.GetComponent<TweenColor> ();
		stats = GameObject.FindGameObjectWithTag("statistics");
	}
	
	void Update () 
	{
		maxWarLabel.text = "" + maxwar;

		// When addwar brings currwar to maxwar, no tick is scheduled, so time2 stays 0 until a
		// click lowers currwar.
		if (!IsInvoking("counttime2") && currwar != maxwar)
		{	
			Invoke("counttime2",1);
		}
		
		// time2 reaches 4 after four ticks, so a citizen arrives about every 4 seconds of scaled
		// time.
		if (time2 > 3) 
		{
			time2 = 0;
			addwar();
		}

		// Caps the count, e.g. when maxwar is set lower than currwar.
		if (currwar > maxwar) 
		{
			currwar = maxwar;
		}

		// Runs after the reset above, so time2 values 0 to 3 give about -0.33, 0, 0.33 and 0.67.
		WarRespProgressBar.GetComponent<UISlider>().value = ((time2*0.333f)-0.3333f);
	}

	void counttime2 ()
	{
		time2 ++;
	}

	void addwar () 
	{
		currwar++;
		currWarLabel.text = "" + currwar;
		if (currwar == 1)
		{
			// Plays forward when the count goes from 0 to 1; OnClick plays it back when the count
			// returns to 0.
			tween.PlayForward();
		}
		GameObject CitizenSpawn;
		CitizenSpawn = GameObject.FindGameObjectWithTag("citizenSpawn");
		
		Vector3 relativePos = HoldPlace - CitizenSpawn.transform.position;
		
		// The new citizen faces the hold place.
		Quaternion rotation = Quaternion.LookRotation(relativePos);
		
		Instantiate (Citizen, CitizenSpawn.transform.position, rotation);
	}

	void OnClick () 
	{
		if (currwar > 0) 
		{
			currwar--;
			currWarLabel.text = "" + currwar;
			if (currwar < 1)
			{
				tween.PlayReverse();
			}
			findcitizen = GameObject.FindGameObjectWithTag ("citizen");
			citizenPos = findcitizen.transform.position;
			// The coroutine runs to its first yield now, so the effect spawns at citizenPos before
			// this method continues.
			StartCoroutine("FXspawn");
			Destroy(findcitizen);
			// Destroy takes effect at the end of the frame, so the citizen's rotation can still be
			// read here.
			Instantiate (WarriorType, citizenPos, findcitizen.transform.rotation);
			stats.SendMessage("warriorsTrained", 1);
		}
	}

	IEnumerator FXspawn ()
	{
		GameObject FXclone = Instantiate (spawnFX, citizenPos, transform.rotation) as GameObject;
		// The effect is removed after one second of scaled time.
		yield return new WaitForSeconds(1);
		Destroy(FXclone);
	}
}
