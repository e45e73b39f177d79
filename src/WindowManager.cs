/*
 * At startup, applies windowed the first listed resolution with an aspect ratio of at least 1.6,
 * otherwise the entry just below the middle of the list.
 */
using UnityEngine;

public class WindowManager: MonoBehaviour {

	void Awake(){
		Resolution[] res = Screen.resolutions;
		foreach (Resolution r in res) {
			Debug.Log ("Resolution: " + r.ToString ());
			if((float)r.width / r.height >= 1.6f){
				Screen.SetResolution(r.width, r.height, false);
				return;
			}
		}
		int mid = res.Length / 2;
		Screen.SetResolution(res[mid - 1].width, res[mid - 1].height, false);

	}


}
