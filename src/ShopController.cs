/*
 * Sets up the fuel-capacity shop item at start. Each click raises Fuel.max_fuel and the item's
 * count by one, until the count reaches max_fuel_cap.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShopController : MonoBehaviour {
    public ShopItem fuel_cap;
    Fuel fuel_controller;
	// Use this for initialization
	void Start () {
        fuel_controller = GetComponent<Fuel>();
        fuel_cap.InitShopItem(delegate() {
            if (fuel_cap.current_amount < fuel_cap.capacity)
            {
                fuel_controller.max_fuel++;
                fuel_cap.current_amount++;
            }
        }, fuel_controller.max_fuel, fuel_controller.max_fuel_cap);
    }
}
