/*
 * Lays the items out in a row, margin apart, and hooks each item's Button to Switch. Switch
 * renumbers every item relative to the chosen one, so the chosen item sits at 0, then asks
 * TrackChoose to redraw.
 */
using UnityEngine;

public class Scrolling : MonoBehaviour {
    public ScrollItem[] items;
    public int current_button;
    public float margin;
    public ScrollItem choosen_item;

    void Start() {
        for (int i = 0; i < items.Length; i++) {
            RectTransform rt = items[i].GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(margin * i, rt.anchoredPosition.y);
            rt.localScale = items[i].position == 0 ? items[i].big_target.localScale : items[i].small_target.localScale;
            items[i].target_x = margin * i;
            // A fresh copy on each pass, so each click handler keeps its own index.
            int delegate_fix = i;
            items[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => Switch(items[delegate_fix]));
            items[i].position = i;
        }
        Switch(items[0]);
    }

    public void Switch(ScrollItem item) {
        choosen_item = item;

        foreach (ScrollItem i in items) {
            if (item != i) {
                // Shifts by the chosen item's old offset. With offsets 0, 1, 2 and item 2 chosen,
                // the others become -2 and -1, at x of -2 and -1 margins.
                i.position -= item.position;
                i.target_x = margin * i.position;
            }
        }

        item.position = 0;
        item.target_x = 0;

        FindObjectOfType<TrackChoose>().UpdateView();
    }
}
