using UnityEngine;

public class globalcontroller : MonoBehaviour {

	// Enemy fighters scale their damage by this once, at their start.
	public static float agression = 1.0f;
}
