using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: every test is in this one class, so they run one at a time.
public class ScriptTests {

	public ScriptTests ()
	{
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
		s.PlayingTimeSec = 59;
		Engine.Run(1);
		Assert.Equal("1 : 0", s.lbl_PlayingTime.text);
		Assert.Equal("1 : 0", s.lbl_2_PlayingTime.text);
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

	[Fact]
	public void TutorialsShowTheHandAndFreezeTime ()
	{
		var first = Go().AddComponent<tutorial01>();
		first.Hand = Go("", 0, false);
		first.Hand02 = Go("", 0, false);
		var second = Go().AddComponent<tutorial02>();
		second.Hand = Go("", 0, false);
		Engine.Run(5.9f);
		Assert.False(first.Hand.activeSelf || second.Hand.activeSelf);
		Engine.Run(0.2f);
		Assert.True(first.Hand.activeSelf && second.Hand.activeSelf);
		Assert.Equal(0, Time.timeScale);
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
		File.WriteAllText("PlayerPrefs.txt", "level=3\n");
		Go().AddComponent<resrtsave>().SendMessage("OnClick");
		Assert.Equal("", File.ReadAllText("PlayerPrefs.txt"));
	}
}
