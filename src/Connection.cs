/*
 * Static helpers: the connection check returns true, and the error screen toggles only when it is
 * set.
 */
using UnityEngine;

public class Connection : MonoBehaviour {

	public static GameObject error_screen;

	public static bool CheckConnection(){
		return true;
	}

	public static void ErrorScreen(bool _active){
		if (error_screen != null) {
			error_screen.SetActive (_active);
		}
	}
}
