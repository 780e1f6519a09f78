// A plain stand-in for the Unity engine, not the real one: only the members that the scripts
// call, and the host's part, Engine, which steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public static class Engine {
	internal static List<GameObject> scene = new List<GameObject>(), doomed = new List<GameObject>();

	public static void Reset ()
	{
		scene.Clear();
		doomed.Clear();
		Time.time = 0;
		Time.timeScale = 1;
	}

	public static void Run (float seconds)
	{
		// FixedUpdate and Update both run once per 0.02 s step, even when timeScale is 0. This is
		// unlike Unity, where FixedUpdate stops while time is frozen.
		for (int n = (int)Math.Round(seconds / 0.02f); n > 0; n--)
		{
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var go in scene.ToArray())
				if (go.inScene)
					foreach (var c in go.comps.ToArray()) c.Tick();
			foreach (var go in doomed) { go.dead = true; scene.Remove(go); }
			doomed.Clear();
		}
	}
}

public static class Time {
	public static float time, deltaTime, timeScale = 1;
}

public static class Random {
	static System.Random r = new System.Random();
	public static float Range (float a, float b) { return a + (float)r.NextDouble() * (b - a); }
	public static int Range (int min, int max) { return r.Next(min, max); }
}

public class Object {
	public string name;
	internal bool dead;

	static bool Live (Object o) { return !(o is null) && !o.dead && !(o is Component c && c.gameObject.dead); }
	public static bool operator == (Object a, Object b) { return Live(a) || Live(b) ? ReferenceEquals(a, b) : true; }
	public static bool operator != (Object a, Object b) { return !(a == b); }
	public override bool Equals (object o) { return o is Object b && this == b; }
	public override int GetHashCode () { return base.GetHashCode(); }

	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
	{
		// The clone is always active and gets no children. This is unlike Unity, where a clone of
		// an inactive object stays inactive and its children are copied.
		var from = (GameObject)original;
		var go = new GameObject(from.name) { tag = from.tag, layer = from.layer };
		foreach (var c in from.comps.Skip(1)) go.Attach(c.Copy());
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}

	/// <summary>
	/// Only a GameObject can be destroyed here, and a Component throws on the cast. Unity instead
	/// removes just that component.
	/// </summary>
	public static void Destroy (Object obj) { Engine.doomed.Add((GameObject)obj); }
}

public class GameObject : Object {
	internal List<Component> comps = new List<Component>();
	public string tag = "Untagged";
	public int layer;
	public bool activeSelf { get; private set; } = true;
	internal bool inScene { get { return activeSelf && !dead; } }
	public Transform transform;

	public GameObject (string name = "GameObject")
	{
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.scene.Add(this);
	}

	public T AddComponent<T> () where T : Component, new() { return (T)Attach(new T()); }

	internal Component Attach (Component c)
	{
		c.gameObject = this;
		comps.Add(c);
		(c as MonoBehaviour)?.Call("Awake");
		return c;
	}

	public T GetComponent<T> () where T : Component { return comps.OfType<T>().FirstOrDefault(); }
	public void SetActive (bool value) { activeSelf = value; }

	public void SendMessage (string methodName, object value = null)
	{
		var got = false;
		foreach (var c in comps.OfType<MonoBehaviour>().ToArray())
		{
			var m = c.GetType().GetMethod(methodName, MonoBehaviour.Any);
			if (m == null) continue;
			got = true;
			m.Invoke(c, m.GetParameters().Length > 0 ? new[] { value } : null);
		}
		if (!got) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
	}

	static IEnumerable<GameObject> Tagged (string tag) { return Engine.scene.Where(g => g.tag == tag && g.inScene); }
	/// <summary>
	/// Any tag is accepted, and one that is not defined gives null here, unlike Unity, which
	/// throws.
	/// </summary>
	public static GameObject FindGameObjectWithTag (string tag) { return Tagged(tag).FirstOrDefault(); }
	public static GameObject[] FindGameObjectsWithTag (string tag) { return Tagged(tag).ToArray(); }
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform { get { return gameObject.transform; } }
	public Animation animation { get { return GetComponent<Animation>(); } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
	public void SendMessage (string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	internal virtual void Tick () { }
	internal virtual Component Copy () { return (Component)MemberwiseClone(); }
}

public class Transform : Component {
	public Vector3 position;
	public Quaternion rotation;
	public Transform parent;
	public void LookAt (Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
}

public class Collider : Component { }

public class Animation : Component {
	string clip;
	public void Play (string animation) { clip = animation; }
	public bool IsPlaying (string name) { return clip == name; }
}

public class AudioSource : Component {
	public bool isPlaying;
	public void Play () { isPlaying = true; }
}

public class NavMeshAgent : Component {
	public float speed = 3.5f;
	Vector3 destination;
	bool going;
	public void SetDestination (Vector3 target) { destination = target; going = true; }
	public void Stop () { going = false; }

	internal override void Tick ()
	{
		if (going) transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
	}
}

public class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds (float seconds) { this.seconds = seconds; }
}

public class MonoBehaviour : Component {
	internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	class Job { public string name; public IEnumerator routine; public float due; }
	List<Job> jobs = new List<Job>();
	bool started;

	internal object Call (string methodName) { return GetType().GetMethod(methodName, Any)?.Invoke(this, null); }

	internal override Component Copy ()
	{
		var c = (MonoBehaviour)base.Copy();
		c.jobs = new List<Job>();
		c.started = false;
		return c;
	}

	internal override void Tick ()
	{
		if (!started)
		{
			started = true;
			if (Call("Start") is IEnumerator routine) StartCoroutine(routine);
		}
		Call("FixedUpdate");
		Call("Update");
		foreach (var job in jobs.ToArray())
			if (job.due <= Time.time) Step(job);
	}

	void Step (Job job)
	{
		jobs.Remove(job);
		if (job.routine == null) Call(job.name);
		else if (job.routine.MoveNext())
		{
			job.due = Time.time + ((job.routine.Current as WaitForSeconds)?.seconds ?? 0);
			jobs.Add(job);
		}
	}

	public void StartCoroutine (string methodName) { StartCoroutine((IEnumerator)Call(methodName)); }
	void StartCoroutine (IEnumerator routine) { Step(new Job { routine = routine }); }
	public void Invoke (string methodName, float time) { jobs.Add(new Job { name = methodName, due = Time.time + time }); }
	public bool IsInvoking (string methodName) { return jobs.Any(j => j.routine == null && j.name == methodName); }
}

public struct LayerMask {
	public int value;
}

public static class Physics {
	public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask)
	{
		// An object counts by its position alone, unlike Unity, which tests each collider's shape
		// against the sphere.
		return Engine.scene.Where(g => g.inScene && (layerMask >> g.layer & 1) == 1
			&& Vector3.Distance(g.transform.position, position) <= radius)
			.Select(g => g.GetComponent<Collider>()).Where(c => c != null).ToArray();
	}
}

public struct Vector3 {
	public float x, y, z;
	public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static float Distance (Vector3 a, Vector3 b) { var d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
	public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }

	public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
	{
		var d = Distance(current, target);
		return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
	}
}

public struct Quaternion {
	public Vector3 forward;
	public static Quaternion LookRotation (Vector3 forward) { return new Quaternion { forward = forward }; }
}

public static class PlayerPrefs {
	const string file = "PlayerPrefs.txt";
	static Dictionary<string, string> store;

	static Dictionary<string, string> Store
	{
		get
		{
			return store ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2))
				.ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}
	}

	public static void DeleteAll () { Store.Clear(); }
	public static void Save () { File.WriteAllLines(file, Store.Select(p => p.Key + "=" + p.Value)); }
}
}
