/*
 * Shows the hand hint after 6 seconds and pauses the game.
 */
using UnityEngine;
using System.Collections;

public class tutorial02 : MonoBehaviour {

	public GameObject Hand; 
	
	IEnumerator Start () 
	{
		yield return new WaitForSeconds(6);
		NGUITools.SetActive (Hand, true);
		Time.timeScale = 0f;
	}
}
