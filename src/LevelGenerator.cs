/*
 * Builds a race strip. SpawnRoad creates one road prefab, places it at the previous block's
 * NextBlock child, then adds scenery pieces until the newest piece reaches the road's far end.
 * Scenery follows a small table: the kind of the last piece lists which indexes may come next, and
 * each new piece is placed at the previous piece's NextBlock. The chain carries on across
 * SpawnRoad calls. Every instance is kept in spawned_objects, so Clear can destroy them and reset
 * the chain and lighting.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour {
    /// <summary>
    /// Holds only the indexes of the kinds allowed to follow this one.
    /// </summary>
    private class BackgroundObject
    {
        public int[] next_objects;
        public BackgroundObject(int[] _next_objects)
        {
            next_objects = _next_objects;
        }
    }
    /// <summary>
    /// Per road id, a list of scenery kinds. Each kind's next_objects says which indexes may follow
    /// it. Start gives every road id the same three kinds.
    /// </summary>
    List<List<BackgroundObject>> background_objects = new List<List<BackgroundObject>>();
    /// <summary>
    /// The index is the road id passed to SpawnRoad. Its length also sets how many lists Start puts
    /// in background_objects.
    /// </summary>
    public GameObject[] road_blocks;
    /// <summary>
    /// One scenery prefab array per road id, 0 to 5, picked by the switch in SpawnRoad.
    /// next_objects values index these arrays directly and go up to 2.
    /// </summary>
    public GameObject[] bg_objects_0, bg_objects_1, bg_objects_2, bg_objects_3, bg_objects_4, bg_objects_5;
    public Transform spawn_start;
    /// <summary>
    /// x of the newest road block's NextBlock. Scenery stops once a piece's x reaches it.
    /// </summary>
    public float border_x;
    public GameObject last_road_block = null;
    public GameObject last_bg_object = null;
    /// <summary>
    /// Kind of the last scenery piece. Null means the next piece starts fresh at spawn_start with a
    /// fully random prefab.
    /// </summary>
    BackgroundObject last_obj = null;
    public GameObject day_light;
    public GameObject night_light;
    // Use this for initialization
    void Start () {
        // After kind 0 any of 0, 1 or 2 may follow. After kind 1 only 0 or 2 may follow, and after
        // kind 2 only 0 or 1, so kinds 1 and 2 never directly repeat.
        BackgroundObject desert = new BackgroundObject(new int[] { 0, 1, 2 });
        BackgroundObject woods = new BackgroundObject(new int[] { 0, 2 });
        BackgroundObject swamps = new BackgroundObject(new int[] { 0, 1 });
        for (int i = 0; i < road_blocks.Length; i++)
        {
            background_objects.Add(new List<BackgroundObject>() { desert, woods, swamps });
        }
    }

    List<GameObject> spawned_objects = new List<GameObject>();
    public void SpawnRoad(int _id)
    {
        // Road id 3 switches to night lighting; every other id uses day lighting.
        day_light.SetActive(_id != 3);
        night_light.SetActive(_id == 3);
        GameObject road = Instantiate(road_blocks[_id]);
        spawned_objects.Add(road);
        // The first block after Clear keeps the prefab's own position; later blocks attach to the
        // previous one's NextBlock.
        if (last_road_block != null)
        {
            road.transform.position = last_road_block.transform.FindChild("NextBlock").position;
        }
        last_road_block = road;
        border_x = last_road_block.transform.FindChild("NextBlock").position.x;

        // Ids outside 0 to 5 still spawn a road but add no scenery.
        switch (_id)
        {
            case 0:
                if (bg_objects_0.Length > 0)
                {
                    SpawnBackgroundObject(_id, bg_objects_0);
                    // Ends only because each new piece sits at the previous piece's NextBlock,
                    // which must lie further along +x.
                    while (last_bg_object.transform.position.x < border_x)
                    {
                        SpawnBackgroundObject(_id, bg_objects_0);
                    }
                }
                break;
            case 1:
                if (bg_objects_1.Length > 0)
                {
                    SpawnBackgroundObject(_id, bg_objects_1);
                    while (last_bg_object.transform.position.x < border_x)
                    {
                        SpawnBackgroundObject(_id, bg_objects_1);
                    }
                }
                break;
            case 2:
                if (bg_objects_2.Length > 0)
                {
                    SpawnBackgroundObject(_id, bg_objects_2);
                    while (last_bg_object.transform.position.x < border_x)
                    {
                        SpawnBackgroundObject(_id, bg_objects_2);
                    }
                }
                break;
            case 3:
                if (bg_objects_3.Length > 0)
                {
                    SpawnBackgroundObject(_id, bg_objects_3);
                    while (last_bg_object.transform.position.x < border_x)
                    {
                        SpawnBackgroundObject(_id, bg_objects_3);
                    }
                }
                break;
            case 4:
                if (bg_objects_4.Length > 0)
                {
                    SpawnBackgroundObject(_id, bg_objects_4);
                    while (last_bg_object.transform.position.x < border_x)
                    {
                        SpawnBackgroundObject(_id, bg_objects_4);
                    }
                }
                break;
            case 5:
                if (bg_objects_5.Length > 0)
                {
                    SpawnBackgroundObject(_id, bg_objects_5);
                    while (last_bg_object.transform.position.x < border_x)
                    {
                        SpawnBackgroundObject(_id, bg_objects_5);
                    }
                }
                break;
        }        
    }

    /// <summary>
    /// Picks and places one scenery piece from _objects_array and makes it the new end of the
    /// chain.
    /// </summary>
    private void SpawnBackgroundObject(int _id, GameObject[] _objects_array)
    {
        // This first random pick is used only when the chain is empty; otherwise it is replaced
        // below.
        int index = Random.Range(0, _objects_array.Length);
        GameObject go;
        if (last_obj != null)
        {
            // Picks among allowed successors. Random.Range with ints excludes the upper bound.
            // Example: after kind 1, next_objects is {0, 2}; a roll of 1 spawns prefab 2 and makes
            // kind 2 the new last_obj.
            index = Random.Range(0, last_obj.next_objects.Length);
            go = Instantiate(_objects_array[last_obj.next_objects[index]]);
            spawned_objects.Add(go);
            go.transform.position = last_bg_object.transform.FindChild("NextBlock").position;
            last_obj = background_objects[_id][last_obj.next_objects[index]];
        }
        else
        {
            go = Instantiate(_objects_array[index]);
            spawned_objects.Add(go);
            go.transform.position = spawn_start.position;
            last_obj = background_objects[_id][index];
        }
        last_bg_object = go;
    }

    /// <summary>
    /// Resets the chain, so the next SpawnRoad puts its road at the prefab position and its scenery
    /// at spawn_start.
    /// </summary>
    public void Clear()
    {
        night_light.SetActive(false);
        day_light.SetActive(true);
        last_bg_object = null;
        last_obj = null;
        last_road_block = null;
        foreach(GameObject item in spawned_objects)
        {
            Destroy(item);
        }
        spawned_objects.Clear();
    }
}
