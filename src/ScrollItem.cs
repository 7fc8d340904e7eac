/*
 * Eases a UI item toward its target every frame. The x comes from target_x, while the height and
 * scale come from big_target when position is 0 and from small_target otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

//Component for scrolling items
public class ScrollItem : MonoBehaviour {
    public float target_x;
    public int item_id; //Id to choose the right image and track id
    private RectTransform rect_transform;
    public RectTransform small_target, big_target;
    public int position;

    void Start() {
        rect_transform = GetComponent<RectTransform>();
    }

    void Update() {
        // Each frame closes 10 × deltaTime of the remaining gap, about a sixth at 60 fps.
        rect_transform.anchoredPosition = Vector2.Lerp(rect_transform.anchoredPosition, new Vector2(target_x, position == 0 ? big_target.anchoredPosition.y : small_target.anchoredPosition.y), 10f * Time.deltaTime);
        rect_transform.localScale = Vector3.Lerp(rect_transform.localScale, position == 0 ? big_target.localScale : small_target.localScale, 10f * Time.deltaTime);
    }
}
