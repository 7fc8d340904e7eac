/*
 * Every frame shows or hides obj to match the Settings flag named by setting. Any value other than
 * sounds, music or effects follows vibration.
 */
using UnityEngine;

public class SettingComponent : MonoBehaviour {
    public GameObject obj;
    public Settings.Setting setting;
    void Update() {
        switch(setting) {
            case Settings.Setting.SOUNDS:
            obj.SetActive(Settings.sounds);
            break;
            case Settings.Setting.MUSIC:
            obj.SetActive(Settings.music);
            break;
            case Settings.Setting.EFFECTS:
            obj.SetActive(Settings.effects);
            break;
            default:
            obj.SetActive(Settings.vibration);
            break;
        }
    }
}
