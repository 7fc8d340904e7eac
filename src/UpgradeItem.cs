/*
 * One upgrade row in the garage. InitItem stores a click delegate, the starting level and cap, and
 * the car, and replaces any earlier button listener, so rebinding never stacks clicks. Upgrade
 * runs the delegate, which writes the new level and cap back into this row, then redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour {
    public Text name_text;
    public Text progress_text;
    public Button button;
    public GameObject lock_sprite;
    public GameObject info;

    int progress;
    int max_progress;
    Garage.GarageCar current_car;
    public delegate void UpgradeDelegate(out int _progress, out int _max_progress);
    UpgradeDelegate upg;
    public void InitItem(UpgradeDelegate _upgrade, int _progress, int _max_progress, Garage.GarageCar _car)
    {
        upg = _upgrade;
        progress = _progress;
        max_progress = _max_progress;
        current_car = _car;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate() {
            Upgrade();
        });
        UpdateView();
    }
    public void Upgrade()
    {
        if (Connection.CheckConnection())
        {
            // Skipped when the connection check fails, so no coins change and the view stays as it
            // was.
            upg(out progress, out max_progress);
            UpdateView();
        }
    }
    void UpdateView()
    {
        lock_sprite.SetActive(!current_car.unlocked);
        button.interactable = (current_car.unlocked);
        // Empty for a locked car, MAX at the cap, otherwise the next level's price at
        // upgrade_cost[progress - 1]. Example: level 4 of 6 shows upgrade_cost[3].
        button.GetComponentInChildren<Text>().text = current_car.unlocked ? (progress == max_progress ? "MAX" : string.Format("<color=#ef7f1a>{0}</color> <color=#fefefe>BUY</color>", current_car.upgrade_cost[progress - 1])) : string.Empty;
        progress_text.text = string.Format("{0}/{1}", progress, max_progress);
    }

}
