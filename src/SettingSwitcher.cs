/*
 * Shows and toggles one Settings flag on a button label, using the first Text found in its
 * children. Init only redraws the label from the current flag. Switch flips the flag first and
 * then redraws, so the label shows the new state. Neither method stores the change;
 * SaveLoadManager.Save writes the flags to PlayerPrefs.
 */
using UnityEngine;

public class SettingSwitcher : MonoBehaviour {
    public Settings.Setting setting;

    public void Init() {
        switch (setting) {
            case Settings.Setting.SOUNDS:
            // Rich text: the word for the current state gets #ef7f1a and the other word gets
            // #fefefe, so with the flag on, ON is the highlighted word.
            GetComponentInChildren<UnityEngine.UI.Text>().text = Settings.sounds ? "<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>" : "<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>";
            break;
            case Settings.Setting.MUSIC:
            GetComponentInChildren<UnityEngine.UI.Text>().text = Settings.music ? "<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>" : "<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>";
            break;
            case Settings.Setting.EFFECTS:
            GetComponentInChildren<UnityEngine.UI.Text>().text = Settings.effects ? "<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>" : "<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>";
            break;
            // Vibration and any other setting value land here.
            default:
            GetComponentInChildren<UnityEngine.UI.Text>().text = Settings.vibration ? "<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>" : "<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>";
            break;
        }
    }

    public void Switch() {
        switch (setting) {
            case Settings.Setting.SOUNDS:
            // The flag is flipped before the label is written, so the text reflects the new value.
            Settings.sounds = !Settings.sounds;
            GetComponentInChildren<UnityEngine.UI.Text>().text = Settings.sounds ? "<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>" : "<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>";
            break;
            case Settings.Setting.MUSIC:
            Settings.music = !Settings.music;
            GetComponentInChildren<UnityEngine.UI.Text>().text = Settings.music ? "<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>" : "<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>";
            break;
            case Settings.Setting.EFFECTS:
            Settings.effects = !Settings.effects;
            GetComponentInChildren<UnityEngine.UI.Text>().text = Settings.effects ? "<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>" : "<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>";
            break;
            default:
            Settings.vibration = !Settings.vibration;
            GetComponentInChildren<UnityEngine.UI.Text>().text = Settings.vibration ? "<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>" : "<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>";
            break;
        }
    }
}
