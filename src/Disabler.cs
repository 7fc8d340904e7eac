using UnityEngine;

/// <summary>
/// Shows the child projector only within 30 units of the local car.
/// </summary>
public class Disabler : MonoBehaviour {
    GameObject target;
    GameManager game_manager;
	// Use this for initialization
	void Start () {
        game_manager = FindObjectOfType<GameManager>();
        target = GetComponentInChildren<Projector>().transform.gameObject;
	}
	
	// Update is called once per frame
	void Update () {
        // Does nothing until a local car exists.
        if (game_manager.local_car != null)
        {
            target.SetActive(Vector3.Distance(target.transform.position, game_manager.local_car.transform.position) < 30);
        }
    }
}
