/*
 * After 6 seconds, shows the first hand hint and pauses the game by setting Time.timeScale to 0,
 * then starts a coroutine for the second hint.
 */
using UnityEngine;
using System.Collections;

public class tutorial01 : MonoBehaviour {

	public GameObject Hand; 
	public GameObject Hand02;

	IEnumerator Start () 
	{
		yield return new WaitForSeconds(6);
		NGUITools.SetActive (Hand, true);
		Time.timeScale = 0f;		
		startshowhand2 ();
	}

	void startshowhand2 ()
	{
		StartCoroutine ("showhand2");
	}

	IEnumerator showhand2 ()
	{	
		// WaitForSeconds uses scaled time, so this wait elapses only once timeScale is above zero
		// again; the game then pauses again.
		yield return new WaitForSeconds(10);
		NGUITools.SetActive (Hand02, true);
		Time.timeScale = 0f;
	}
}
