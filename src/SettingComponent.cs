using UnityEngine;

public class SettingComponent : MonoBehaviour {
    public GameObject obj;
    public Settings.Setting setting;
    /// <summary>
    /// Polls every frame, so obj follows the flag even when something else changes it. Any value
    /// other than the first three maps to vibration.
    /// </summary>
    void Update() {
        switch(setting) {
            case Settings.Setting.SOUNDS:
            obj.SetActive(Settings.sounds ? true : false);
            break;
            case Settings.Setting.MUSIC:
            obj.SetActive(Settings.music ? true : false);
            break;
            case Settings.Setting.EFFECTS:
            obj.SetActive(Settings.effects ? true : false);
            break;
            default:
            obj.SetActive(Settings.vibration ? true : false);
            break;
        }
    }
}
