/*
 * Collects debug messages newest-first in one static string and also sends each to Unity's
 * console.
 */
using UnityEngine;


public class CustomDebug : MonoBehaviour {
    public static string debug_string;
    public static bool is_debugging = true;
    public static void PushDebug(string str)
    {
        // New text goes in front, so the newest message reads first. Example: pushing "a" then "b"
        // gives "b\na\n". The string keeps growing with every call.
        debug_string = str + "\n" + debug_string;
        Debug.Log(str);
    }
}
