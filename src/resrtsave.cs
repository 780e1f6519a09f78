/*
 * Clears every stored PlayerPrefs key on click and writes the emptied store to disk.
 */
using UnityEngine;

public class resrtsave : MonoBehaviour {

	void OnClick () {
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
