/*
 * Tests the game scripts against the stub engine by building small scenes by hand, stepping them
 * with Engine.Run and checking positions, animations, labels and active flags at set times. The
 * constructor clears the static scene and clock and restores globalcontroller.agression, because
 * all tests share that state. Go, Stats, Target and Fighter assemble objects the way the editor
 * would hold them, and RunUntil steps one frame at a time until a condition holds. Timings are
 * bracketed with small margins because the engine only moves in 0.02 s frames.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: every test is in this one class, so they run one at a time.
public class ScriptTests {

	public ScriptTests ()
	{
		// Without this, objects left from an earlier test would still be ticked and found by tag,
		// and a frozen timeScale would carry over.
		Engine.Reset();
		globalcontroller.agression = 1.0f;
	}

	static GameObject Go (string tag = "Untagged", float x = 0, bool active = true)
	{
		var go = new GameObject(tag) { tag = tag };
		go.transform.position = new Vector3(x, 0, 0);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Fills every UILabel field with a label on its own object, so any label statistics writes
	/// exists.
	/// </summary>
	static statistics Stats ()
	{
		var s = Go("statistics").AddComponent<statistics>();
		foreach (var f in typeof(statistics).GetFields().Where(f => f.FieldType == typeof(UILabel)))
			f.SetValue(s, new GameObject().AddComponent<UILabel>());
		return s;
	}

	[Fact]
	public void CitizenRunsToTheHoldPlaceAndIdles ()
	{
		Go("citizenHoldPlace", 10);
		var citizen = Go("citizen");
		citizen.AddComponent<AIcitizen>();
		citizen.AddComponent<NavMeshAgent>();
		var anim = citizen.AddComponent<Animation>();
		Engine.Run(1);
		Assert.True(anim.IsPlaying("Run"));
		Engine.Run(3);
		Assert.True(anim.IsPlaying("Idle"));
		Assert.InRange(citizen.transform.position.x, 8, 8.1f);
	}

	[Fact]
	public void BirdKeepsFlyingInsideItsArea ()
	{
		var bird = Go().AddComponent<BirdMover>();
		bird.speed = 20000;
		for (int i = 0; i < 20; i++)
		{
			var before = bird.transform.position;
			Engine.Run(0.5f);
			var p = bird.transform.position;
			Assert.NotEqual(before, p);
			Assert.Equal(0, p.y);
			Assert.InRange(p.x, -15000, 5000);
			Assert.InRange(p.z, -3000, 6000);
		}
	}

	[Fact]
	public void StatisticsCountAndShowOnBothLabelSets ()
	{
		Go("citizenHouse");
		Go("citizenHouse");
		var s = Stats();
		Engine.Run(1.1f);
		Assert.Equal("3", s.lbl_HousesSaved.text);
		Assert.Equal("0 : 1", s.lbl_PlayingTime.text);
		s.SendMessage("enemyBaseDown", 1);
		s.SendMessage("enemiesDown", 2);
		s.SendMessage("warriorsTrained", 1);
		s.SendMessage("housesSaved", 1);
		Assert.Equal(new[] { "1", "2", "1", "2" }, new[] { s.lbl_EnemyBaseDown, s.lbl_EnemiesDown, s.lbl_WarriorsTrained, s.lbl_HousesSaved }.Select(l => l.text));
		Assert.Equal(new[] { "1", "2", "1", "2" }, new[] { s.lbl_2_EnemyBaseDown, s.lbl_2_EnemiesDown, s.lbl_2_WarriorsTrained, s.lbl_2_HousesSaved }.Select(l => l.text));
		// 59 seconds plus one more makes 60, shown as minutes : seconds, "1 : 0".
		s.PlayingTimeSec = 59;
		Engine.Run(1);
		Assert.Equal("1 : 0", s.lbl_PlayingTime.text);
		Assert.Equal("1 : 0", s.lbl_2_PlayingTime.text);
		// At timeScale 0 each frame's deltaTime is 0 and Time.time stays put, so five seconds of
		// frames leave the clock unchanged.
		Time.timeScale = 0;
		Engine.Run(5);
		Assert.Equal("1 : 0", s.lbl_PlayingTime.text);
	}

	[Fact]
	public void WarriorButtonTrainsTheReadyCitizen ()
	{
		var stats = Stats();
		Go("citizenHoldPlace", 10);
		Go("citizenSpawn");
		var citizen = Go("citizen", 0, false);
		citizen.AddComponent<AIcitizen>();
		citizen.AddComponent<NavMeshAgent>();
		citizen.AddComponent<Animation>();
		var button = Go("button");
		var tween = button.AddComponent<TweenColor>();
		var spawn = button.AddComponent<warriorspawn>();
		spawn.maxWarLabel = new GameObject().AddComponent<UILabel>();
		spawn.currWarLabel = new GameObject().AddComponent<UILabel>();
		spawn.WarRespProgressBar = Go();
		var bar = spawn.WarRespProgressBar.AddComponent<UISlider>();
		spawn.Citizen = citizen;
		spawn.WarriorType = Go("warrior", 0, false);
		spawn.spawnFX = Go("fx", 0, false);
		button.SendMessage("OnClick");
		Engine.Run(0.5f);
		Assert.Null(GameObject.FindGameObjectWithTag("warrior"));
		// The bar is read once a second and compared to two decimal places: 0, then one third,
		// then two thirds.
		foreach (var value in new[] { 0, 0.333f, 0.666f })
		{
			Engine.Run(1);
			Assert.Equal(value, bar.value, 2);
		}
		Engine.Run(1);
		Assert.Equal("1", spawn.currWarLabel.text);
		Assert.Equal("1", spawn.maxWarLabel.text);
		Assert.Equal(1, tween.direction);
		Engine.Run(5);
		// Assert.Single fails unless exactly one active citizen exists. Its position is kept to
		// check that the warrior appears where it stood.
		var ready = Assert.Single(GameObject.FindGameObjectsWithTag("citizen"));
		var stood = ready.transform.position;
		button.SendMessage("OnClick");
		Engine.Run(0.5f);
		Assert.Null(GameObject.FindGameObjectWithTag("citizen"));
		Assert.Equal(stood, GameObject.FindGameObjectWithTag("warrior").transform.position);
		Assert.NotNull(GameObject.FindGameObjectWithTag("fx"));
		Assert.Equal("0", spawn.currWarLabel.text);
		Assert.Equal(-1, tween.direction);
		Assert.Equal(1, stats.WarriorsTrained);
		Engine.Run(0.6f);
		Assert.Null(GameObject.FindGameObjectWithTag("fx"));
	}

	static void RunUntil (System.Func<bool> done, float seconds)
	{
		// Steps one 0.02 s frame at a time, checking done before each. It gives up after the given
		// seconds without failing, and the caller's assert decides.
		for (float t = 0; t < seconds && !done(); t += 0.02f) Engine.Run(0.02f);
	}

	static health Target (float x, int layer)
	{
		var go = Go("target", x);
		go.layer = layer;
		go.AddComponent<Collider>();
		return go.AddComponent<health>();
	}

	static AI Fighter (float x, int mask)
	{
		// Fighters sit on layer 0, so a mask of 1 << 8 never finds another fighter unless its
		// layer is changed, as StruckFighterTurnsOnItsAttacker does.
		var go = Target(x, 0).gameObject;
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		var ai = go.AddComponent<AI>();
		ai.FindTargetOnLayer = new LayerMask { value = mask };
		return ai;
	}

	/// <summary>
	/// A fighter counts as striking when either attack clip is the one it last played.
	/// </summary>
	static bool Striking (AI ai) { return ai.animation.IsPlaying("Attack") || ai.animation.IsPlaying("Attack2"); }

	[Fact]
	public void FighterWalksItsRouteThenStrikesTheNearestTargetDown ()
	{
		var stats = Stats();
		// Holders at x 10 and 5 each carry a Waypoint child at the origin. The fighter is expected
		// to end near x 10.
		foreach (var x in new[] { 10f, 5f }) Go("Waypoint").transform.parent = Go("", x).transform;
		globalcontroller.agression = 2;
		var ai = Fighter(0, 1 << 8);
		ai.isEnemy = true;
		ai.reloadCooldown = 0.2f;
		Engine.Run(1);
		Assert.True(ai.animation.IsPlaying("Run"));
		Engine.Run(4);
		Assert.True(ai.animation.IsPlaying("Idle"));
		Assert.InRange(ai.transform.position.x, 9.9f, 10);
		// Of the three targets, the one at 12 is on layer 9, outside the mask. The one at 20 is
		// nearer than the one at 25, so it should be picked.
		Target(12, 9);
		var near = Target(20, 8);
		near.hp = 20;
		near.statsMessage = "enemiesDown";
		Target(25, 8);
		Engine.Run(1.1f);
		Assert.Same(near.transform, ai.currenttarget);
		// The first blow, with agression at 2, leaves 10 of the 20 hp. By then the fighter has
		// stopped about 2 units short of the target.
		RunUntil(() => near.hp < 20, 5);
		Assert.Equal(10, near.hp);
		Assert.True(Striking(ai) && ai.audio.isPlaying);
		Assert.InRange(ai.transform.position.x, 18, 18.1f);
		Engine.Run(0.4f);
		Assert.Equal(10, near.hp);
		// near == null turns true once the engine marks the object dead at the end of its frame.
		RunUntil(() => near == null, 5);
		Assert.True(near == null);
		Assert.Equal("1", stats.lbl_EnemiesDown.text);
	}

	[Fact]
	public void FighterWithNothingInReachRetriesAfterOneSecond ()
	{
		var ai = Fighter(0, 1 << 8);
		var far = Target(30, 8);
		Engine.Run(0.1f);
		// The target starts at 30, out of reach, and is moved to 15 after 0.1 s. It is still not
		// taken 0.5 s later but is taken by 1.2 s, so the search repeats about once a second.
		far.transform.position = new Vector3(15, 0, 0);
		Engine.Run(0.5f);
		Assert.Null(ai.currenttarget);
		Engine.Run(0.6f);
		Assert.Same(far.transform, ai.currenttarget);
	}

	[Fact]
	public void FallenTargetIsNotStruckAgain ()
	{
		var ai = Fighter(0, 1 << 8);
		var target = Target(1, 8);
		RunUntil(() => Striking(ai), 5);
		// Destroyed mid-attack, the object leaves the scene at the end of the frame, so its hp
		// must stay at 100.
		Object.Destroy(target.gameObject);
		Engine.Run(1);
		Assert.Equal(100, target.hp);
	}

	[Fact]
	public void StruckFighterTurnsOnItsAttacker ()
	{
		var attacker = Fighter(0, 1 << 8);
		var struck = Fighter(1, 0);
		// The struck fighter has a mask of 0, so it never picks a target itself; its target can
		// only come from being hit.
		struck.gameObject.layer = 8;
		RunUntil(() => struck.GetComponent<health>().hp < 100, 5);
		Assert.Same(attacker.transform, struck.currenttarget);
	}

	[Fact]
	public void LoreIntroWalksThereAndBackThenShowsTheGui ()
	{
		var lore = Go().AddComponent<lorascript>();
		lore.startMarker = Go().transform;
		lore.endMarker = Go("", 5).transform;
		foreach (var f in typeof(lorascript).GetFields().Where(f => f.FieldType == typeof(GameObject)))
			f.SetValue(lore, Go("", 0, false));
		var attacker = new[] { lore.Attacker, lore.AttackSay, lore.AttackerText };
		var defender = new[] { lore.Defender, lore.DefendSay, lore.DefenderText };
		// The checkpoints add up as follows: 3.9 and 4.2 s bracket the attacker group appearing,
		// and 9.2 s has it hidden. Then 11.2 s shows the defender group, 14.2 s hides it and 15.2
		// s shows the GUI.
		Engine.Run(3.9f);
		Assert.False(lore.Attacker.activeSelf);
		Engine.Run(0.3f);
		Assert.InRange(lore.transform.position.x, 4, 5);
		Assert.All(attacker, g => Assert.True(g.activeSelf));
		Engine.Run(5);
		Assert.All(attacker, g => Assert.False(g.activeSelf));
		Assert.InRange(lore.transform.position.x, 2, 3);
		Engine.Run(2);
		Assert.InRange(lore.transform.position.x, 0, 1);
		Assert.All(defender, g => Assert.True(g.activeSelf));
		Engine.Run(3);
		Assert.All(defender, g => Assert.False(g.activeSelf));
		Assert.False(lore.AllGUI.activeSelf);
		Engine.Run(1);
		Assert.True(lore.AllGUI.activeSelf);
	}

	[Fact]
	public void TutorialsShowTheHandAndFreezeTime ()
	{
		var first = Go().AddComponent<tutorial01>();
		first.Hand = Go("", 0, false);
		first.Hand02 = Go("", 0, false);
		var second = Go().AddComponent<tutorial02>();
		second.Hand = Go("", 0, false);
		// 5.9 and 6.1 s bracket both hands appearing and time freezing.
		Engine.Run(5.9f);
		Assert.False(first.Hand.activeSelf || second.Hand.activeSelf);
		Engine.Run(0.2f);
		Assert.True(first.Hand.activeSelf && second.Hand.activeSelf);
		Assert.Equal(0, Time.timeScale);
		// Twenty seconds of frames at timeScale 0 add nothing to Time.time. After resuming, the
		// second hand appears between 9.8 and 10.1 s later, about 16 s of game time in all.
		Engine.Run(20);
		Time.timeScale = 1;
		Engine.Run(9.8f);
		Assert.False(first.Hand02.activeSelf);
		Engine.Run(0.3f);
		Assert.True(first.Hand02.activeSelf);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void ResetButtonEmptiesTheSave ()
	{
		// Save writes one key=value line per entry, so an emptied store leaves an empty file.
		File.WriteAllText("PlayerPrefs.txt", "level=3\n");
		Go().AddComponent<resrtsave>().SendMessage("OnClick");
		Assert.Equal("", File.ReadAllText("PlayerPrefs.txt"));
	}
}
