/*
 * Keeps game statistics and mirrors each value onto two labels. The lowercase methods add the
 * count passed in; warriorspawn sends warriorsTrained by SendMessage. housesSaved subtracts
 * instead. Update keeps a one-second Invoke of counttime pending to tick a play clock and rolls 60
 * seconds into a minute.
 */
using UnityEngine;

public class statistics : MonoBehaviour {

	//stats
	public int EnemyBaseDown;
	public int EnemiesDown;
	public int WarriorsTrained;
	public int HousesSaved;
	public int PlayingTimeSec;
	public int PlayingTimeMin;
	private GameObject [] AllHouses;

	public UILabel lbl_EnemyBaseDown;
	public UILabel lbl_EnemiesDown;
	public UILabel lbl_WarriorsTrained;
	public UILabel lbl_HousesSaved;
	public UILabel lbl_PlayingTime;
	public UILabel lbl_2_EnemyBaseDown;
	public UILabel lbl_2_EnemiesDown;
	public UILabel lbl_2_WarriorsTrained;
	public UILabel lbl_2_HousesSaved;
	public UILabel lbl_2_PlayingTime;

	void Start () 
	{
		AllHouses = GameObject.FindGameObjectsWithTag("citizenHouse");
		// E.g. 4 objects tagged citizenHouse give 5; only the first houses label is set here.
		HousesSaved = AllHouses.Length+1;
		lbl_HousesSaved.text = "" + HousesSaved;
	}

	void enemyBaseDown (int Down) 
	{
		EnemyBaseDown = EnemyBaseDown + Down;
		lbl_EnemyBaseDown.text = "" + EnemyBaseDown;
		lbl_2_EnemyBaseDown.text = "" + EnemyBaseDown;
	}
	
	void enemiesDown (int Down) 
	{
		EnemiesDown = EnemiesDown + Down;
		lbl_EnemiesDown.text = "" + EnemiesDown;
		lbl_2_EnemiesDown.text = "" + EnemiesDown;
	}
	
	void warriorsTrained (int train) 
	{
		WarriorsTrained = WarriorsTrained + train;
		lbl_WarriorsTrained.text = "" + WarriorsTrained;
		lbl_2_WarriorsTrained.text = "" + WarriorsTrained;
	}
	
	void housesSaved (int saved) 
	{
		// Each report lowers the count from the total set in Start.
		HousesSaved = HousesSaved - saved;
		lbl_HousesSaved.text = "" + HousesSaved;
		lbl_2_HousesSaved.text = "" + HousesSaved;
	}

	void Update () 
	{
		// Invoke runs on scaled time, so the clock stops while Time.timeScale is 0.
		if (!IsInvoking("counttime"))
		{	
			Invoke("counttime",1);
		}

		// E.g. 2 minutes 60 seconds becomes "3 : 0"; the labels are not zero-padded.
		if (PlayingTimeSec == 60) 
		{
			PlayingTimeSec = 0;
			PlayingTimeMin++;
			lbl_PlayingTime.text = "" + PlayingTimeMin + " : " + PlayingTimeSec;
			lbl_2_PlayingTime.text = "" + PlayingTimeMin + " : " + PlayingTimeSec;
		}
	}

	void counttime ()
	{
		PlayingTimeSec++;
		lbl_PlayingTime.text = "" + PlayingTimeMin + " : " + PlayingTimeSec;
		lbl_2_PlayingTime.text = "" + PlayingTimeMin + " : " + PlayingTimeSec;
	}
}
