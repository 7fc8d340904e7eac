/*
 * Fills one result row. The place and name are orange for the local player and near-white for
 * others, the score is shown with an " m" suffix, and the reward is shown as a number.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaceInfo : MonoBehaviour {
    public Text player_name;
    public Text score;
    public Text reward;
    public void ShowInfo(int _place, string _player_name, int _score, int _reward, bool _is_local_player)
    {
        player_name.text = _is_local_player ? string.Format("<color=#ef7f1a>{0}. {1}</color>", _place, _player_name): string.Format("<color=#fefefe>{0}. {1}</color>", _place, _player_name);
        score.text = _score + " m";
        reward.text = _reward.ToString();
    }
}
