// A plain stand-in for NGUI, not the real library: only the members that the scripts call. A
// button press is the host's part: SendMessage("OnClick") on the button's object.
using System;
using UnityEngine;

public static class NGUITools {
	public static void SetActive (GameObject go, bool state) { go.SetActive(state); }
}

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISlider : MonoBehaviour {
	float current;
	public float value { get { return current; } set { current = Math.Clamp(value, 0f, 1f); } }
}

public class TweenColor : MonoBehaviour {
	public int direction;
	public void PlayForward () { direction = 1; }
	public void PlayReverse () { direction = -1; }
}
