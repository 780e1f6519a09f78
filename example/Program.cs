// The host's part for one level: builds the scene as the editor would hold it, steps it with
// Engine.Run, prints what a player would see each second, and plays the player's part.
using System;
using System.Linq;
using UnityEngine;

// Layer numbers: the players' objects sit on 8 and the enemies' on 9. A fighter's mask sets only
// the bit of the layer it seeks, so an enemy gets 1 << 8 = 256 and a warrior 1 << 9 = 512.
const int players = 8, enemies = 9;

// Makes an object whose name and tag are both the given string, placed at (x, 0, z). Inactive
// objects are neither ticked nor found by tag.
GameObject Go (string tag, float x, float z = 0, bool active = true)
{
	var go = new GameObject(tag) { tag = tag };
	go.transform.position = new Vector3(x, 0, z);
	go.SetActive(active);
	return go;
}

UILabel Label ()
{
	var label = Go("Untagged", 0).AddComponent<UILabel>();
	label.text = "0";
	return label;
}

// Builds a fighter on its own layer and gives its AI a mask for the layer it hunts. The health
// component is returned so that callers can set its hp or stats message.
health Fighter (string tag, float x, int layer, int seeks, bool active)
{
	var go = Go(tag, x, 0, active);
	go.layer = layer;
	go.AddComponent<Collider>();
	go.AddComponent<NavMeshAgent>();
	go.AddComponent<Animation>();
	go.AddComponent<AudioSource>();
	go.AddComponent<AI>().FindTargetOnLayer = new LayerMask { value = 1 << seeks };
	return go.AddComponent<health>();
}

// Gives every UILabel field of statistics its own fresh label by reflection, so that no label the
// script writes is left null.
var stats = Go("statistics", 0).AddComponent<statistics>();
foreach (var f in typeof(statistics).GetFields().Where(f => f.FieldType == typeof(UILabel)))
	f.SetValue(stats, Label());
// Two houses sit on the players' layer with colliders, so an OverlapSphere under the enemy's mask
// can return them.
foreach (var z in new[] { -5f, 5f })
{
	var house = Go("citizenHouse", 0, z);
	house.layer = players;
	house.AddComponent<Collider>();
	house.AddComponent<health>().statsMessage = "housesSaved";
}
Go("citizenHoldPlace", -10);
Go("citizenSpawn", -20);
// Each Waypoint object stays at the origin, and its parent holder carries the position: x 10, 25
// and 40.
foreach (var x in new[] { 10f, 25f, 40f })
	Go("Waypoint", 0).transform.parent = Go("Untagged", x).transform;

// The citizen and warrior objects are built inactive. They serve as templates that are neither
// ticked nor found by tag themselves.
var citizen = Go("citizen", 0, 0, false);
citizen.AddComponent<AIcitizen>();
citizen.AddComponent<NavMeshAgent>();
citizen.AddComponent<Animation>();
var button = Go("Untagged", 0);
button.AddComponent<TweenColor>();
var spawn = button.AddComponent<warriorspawn>();
spawn.maxwar = 3;
spawn.maxWarLabel = Label();
spawn.currWarLabel = Label();
spawn.WarRespProgressBar = Go("Untagged", 0);
spawn.WarRespProgressBar.AddComponent<UISlider>();
spawn.Citizen = citizen;
spawn.WarriorType = Fighter("warrior", 0, players, enemies, false).gameObject;
spawn.spawnFX = Go("Untagged", 0, 0, false);

var enemy = Fighter("enemy", 60, enemies, players, true);
enemy.statsMessage = "enemiesDown";
enemy.GetComponent<AI>().isEnemy = true;
Go("Untagged", 0, 0).AddComponent<BirdMover>().speed = 10;

var lore = Go("Untagged", 0, -30).AddComponent<lorascript>();
lore.startMarker = Go("Untagged", 0, -30).transform;
lore.endMarker = Go("Untagged", 5, -30).transform;
foreach (var f in typeof(lorascript).GetFields().Where(f => f.FieldType == typeof(GameObject)))
	f.SetValue(lore, Go("Untagged", 0, 0, false));
var tutorial = Go("Untagged", 0).AddComponent<tutorial01>();
tutorial.Hand = Go("Untagged", 0, 0, false);
tutorial.Hand02 = Go("Untagged", 0, 0, false);
var reset = Go("Untagged", 0).AddComponent<resrtsave>();

string Shown (params (string name, GameObject go)[] items)
{
	return string.Join(", ", items.Where(i => i.go.activeSelf).Select(i => i.name).DefaultIfEmpty("-"));
}

// Counts frames spent at timeScale 0. At 100 such frames, two seconds' worth, the player taps and
// time resumes.
int frozen = 0;
// Sixty printed seconds of 50 frames each; each Engine.Run(0.02f) is one frame.
for (int second = 1; second <= 60; second++)
{
	for (int frame = 0; frame < 50; frame++)
	{
		Engine.Run(0.02f);
		// Each frame in which currwar is above zero, the player presses the button.
		if (spawn.currwar > 0)
		{
			Console.WriteLine("  player clicks the warrior button");
			button.SendMessage("OnClick");
		}
		if (Time.timeScale == 0 && ++frozen == 100)
		{
			Console.WriteLine("  player taps the hand: time resumes");
			Time.timeScale = 1;
			frozen = 0;
		}
	}
	// enemy == null goes through Object's operator, so it holds once the enemy is destroyed. The
	// tag counts take only active, living objects.
	Console.WriteLine("{0,2}s  time {1} | enemies down {2}, bases down {3}, warriors trained {4}, houses {5}"
		+ " | citizens {6}, warriors {7} | enemy hp {8} | intro: {9} | tutorial: {10}",
		second, stats.lbl_PlayingTime.text, stats.lbl_EnemiesDown.text, stats.lbl_EnemyBaseDown.text,
		stats.lbl_WarriorsTrained.text, stats.lbl_HousesSaved.text,
		GameObject.FindGameObjectsWithTag("citizen").Length, GameObject.FindGameObjectsWithTag("warrior").Length,
		enemy == null ? "down" : "" + enemy.hp,
		Shown(("attacker", lore.Attacker), ("defender", lore.Defender), ("all GUI", lore.AllGUI)),
		Shown(("hand", tutorial.Hand), ("second hand", tutorial.Hand02)));
}
Console.WriteLine("  player clicks the reset save button");
reset.SendMessage("OnClick");
