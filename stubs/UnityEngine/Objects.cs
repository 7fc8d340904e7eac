// Stand-in for the Unity engine (not Unity's code): the object model the game's scripts use.
// GameObjects hold components and child transforms; positions follow the parent by offset
// only (no rotation or scale is applied to them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Clones the object with its children and components, as a new root at the original's
        /// position; component fields that point inside the original point at the clone's parts.
        /// The clone keeps the original's own active flag.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, map);
            clone.transform.localPosition = original.transform.position;
            foreach (Object copy in map.Values)
            {
                if (copy is Component && !(copy is Transform))
                {
                    Remap(copy, map);
                }
            }
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // Unity names a clone after the original with (Clone) appended; this copy keeps the
            // same name.
            GameObject go = (GameObject)original.MemberwiseClone();
            map[original] = go;
            go.components = new List<Component>();
            foreach (Component c in original.components)
            {
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            go.transform = (Transform)map[original.transform];
            go.transform.children = new List<Transform>();
            go.transform.Attach(parent);
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, go.transform, map);
            }
            return go;
        }

        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(copy);
                    Object target;
                    if (value is Object && map.TryGetValue((Object)value, out target))
                    {
                        f.SetValue(copy, target);
                    }
                    else if (value is Object[])
                    {
                        Array items = (Array)((Array)value).Clone();
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items.GetValue(i) != null && map.TryGetValue((Object)items.GetValue(i), out target))
                            {
                                items.SetValue(target, i);
                            }
                        }
                        f.SetValue(copy, items);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the object out of the scene; it stays readable, but gets no more messages.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unity's Destroy also takes a component and removes objects at the end of the frame;
            // this stub casts to GameObject, so passing a component throws, and it detaches at
            // once.
            GameObject go = (GameObject)obj;
            go.transform.Detach();
            foreach (GameObject item in Host.Tree(go, false))
            {
                item.destroyed = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.Tree(null, true).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal bool active = true;
        internal bool destroyed;
        internal List<Component> components = new List<Component>();
        public Transform transform;

        /// <summary>
        /// A new root object; a Transform subclass among the types (RectTransform) becomes its
        /// transform.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)AddComponent(types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform));
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(t);
            }
            Host.roots.Add(this);
        }

        public Component AddComponent(Type type)
        {
            // Unity calls Awake and OnEnable on a script as it is added; this method calls
            // nothing.
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Unity also sends OnEnable or OnDisable to the object's scripts when this changes;
            // this method only sets the flag.
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Depth first from this object, inactive children included.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // Unity's parameterless GetComponentInChildren looks only at active objects; this one
            // also returns a component from an inactive child.
            return Host.Tree(this, false).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
        Transform parent_transform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parent_transform; }
            set
            {
                Vector3 world = position;
                Detach();
                Attach(value);
                position = world;
            }
        }

        internal void Detach()
        {
            if (parent_transform != null)
            {
                parent_transform.children.Remove(this);
            }
            Host.roots.Remove(gameObject);
            parent_transform = null;
        }

        internal void Attach(Transform parent)
        {
            parent_transform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                Host.roots.Add(gameObject);
            }
        }

        public Vector3 position
        {
            get { return parent_transform == null ? localPosition : parent_transform.position + localPosition; }
            set { localPosition = parent_transform == null ? value : value - parent_transform.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public void Rotate(float x, float y, float z)
        {
            eulerAngles = eulerAngles + new Vector3(x, y, z);
        }

        public void Translate(float x, float y, float z)
        {
            position = position + new Vector3(x, y, z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = this };
            Host.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.stopped = true;
        }

        public void StopAllCoroutines()
        {
            Host.coroutines.Where(c => c.owner == this).ToList().ForEach(StopCoroutine);
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal double wake;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
