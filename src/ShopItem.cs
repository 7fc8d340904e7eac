/*
 * A shop row whose text always shows current_amount and capacity through format. Setting
 * current_amount rewrites the text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopItem : MonoBehaviour {
    public Text text;
    public Button button;
    public string format;
    int _current_amount;
    public int current_amount
    {
        get
        {
            return _current_amount;
        }
        set {
            _current_amount = value;
            text.text = string.Format(format, current_amount, capacity);
        }
    }
    public int capacity;
    public UnityEngine.Events.UnityAction buy_button;
    /// <summary>
    /// The listener is added, not replaced, so calling this again stacks handlers. capacity is set
    /// first so the label's first format already uses the new capacity.
    /// </summary>
    public void InitShopItem(UnityEngine.Events.UnityAction _buy_button, int _amount, int _capacity)
    {
        buy_button = _buy_button;
        button.onClick.AddListener(buy_button);
        capacity = _capacity;
        current_amount = _amount;
    }
}
