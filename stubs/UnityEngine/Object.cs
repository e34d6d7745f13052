// A plain stand-in of the Unity engine, not Unity's code: the objects, components and hierarchy that the
// game's scripts call, written from those callers. Members marked (host) are for Play/ and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>Copies the whole hierarchy into the scene; references inside it point at the copy.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, map);
            copy.name += "(Clone)";
            copy.prefab = false;
            foreach (var component in map.Values.OfType<MonoBehaviour>())
            {
                foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Unity only copies and remaps serialized fields, but this stub remaps every
                    // instance field, private ones included.
                    if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                    {
                        field.SetValue(component, mapped);
                    }
                }
            }
            foreach (var component in map.Values.OfType<MonoBehaviour>())
            {
                // Awake is called here for every copied behaviour, even on inactive objects. Unity
                // waits until such an object is activated, and it also calls OnEnable.
                Engine.Call(component, "Awake");
            }
            return copy;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = (GameObject) original.MemberwiseClone();
            copy.components = new List<Component>();
            map[original] = copy;
            foreach (var component in original.components)
            {
                var clone = (Component) component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            copy.transform = (Transform) map[original.transform];
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            Engine.objects.Add(copy);
            foreach (var child in original.transform.children)
            {
                var childCopy = Copy(child.gameObject, map).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        /// <summary>Removes the object with its children (the stand-in destroys GameObjects only).</summary>
        public static void Destroy(Object obj)
        {
            // Unity delays destruction until the current frame's updates are over. Here the object
            // and its children are gone at once.
            var gameObject = (GameObject) obj;
            foreach (var child in gameObject.transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(gameObject);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            ((GameObject) obj).transform.root.gameObject.kept = true;
        }

        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            var aGone = (object) a == null || a.destroyed;
            var bGone = (object) b == null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept, prefab;

        /// <summary>Gets a RectTransform, as UI objects do, when that type is named.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; internal set; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene => !transform.root.gameObject.prefab;

        /// <summary>
        /// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            if (!Engine.loading && InScene)
            {
                Engine.Call(component, "Awake");
            }
            return component;
        }

        /// <summary>The first active object of the running scene with that name.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.InScene && o.activeInHierarchy);

        public void BroadcastMessage(string methodName, object value)
        {
            foreach (var behaviour in transform.GetComponentsInChildren<MonoBehaviour>())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>The components of this object and its descendants that are active.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.gameObject.components.OfType<T>());
            t.children.ForEach(c => Collect(c, found));
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>The parent's position plus localPosition (no rotation or scale).</summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform parent => parentTransform;

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform t)
        {
            var keep = position;
            parentTransform?.children.Remove(this);
            parentTransform = t;
            t?.children.Add(this);
            position = keep;
        }

        public Transform root => parent == null ? this : parent.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield; the frames move it on.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => Engine.coroutines.Remove(coroutine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }
}
