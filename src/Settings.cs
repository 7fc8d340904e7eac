/*
 * Global on/off switches for sounds, music, effects and vibration, kept as static fields, all on
 * by default.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
    public enum Setting { SOUNDS, MUSIC, EFFECTS, VIBRATION };

    public static bool sounds = true;
    public static bool music = true;
    public static bool effects = true;
    public static bool vibration = true;
}
