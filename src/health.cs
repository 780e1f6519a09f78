using UnityEngine;

public class health : MonoBehaviour {

	public float hp = 100.0f;
	// Sent with 1 to statistics on falling: enemiesDown, enemyBaseDown or housesSaved.
	public string statsMessage = "";

	void ApplyDamage (float damage)
	{
		// A fallen object is gone at the end of the frame; a later blow in that frame counts nothing.
		if (hp <= 0)
			return;
		hp = hp - damage;
		if (hp <= 0)
		{
			if (statsMessage != "")
			{
				GameObject.FindGameObjectWithTag("statistics").SendMessage(statsMessage, 1);
			}
			Destroy(gameObject);
		}
	}

	void AttackerTrans (Transform attacker)
	{
		// A fighter with no target turns on whoever strikes it.
		AI fighter = gameObject.GetComponent<AI>();
		if (fighter != null && fighter.currenttarget == null)
		{
			fighter.currenttarget = attacker;
		}
	}
}
