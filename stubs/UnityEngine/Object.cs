// Stand-in for the Unity engine, not the engine itself: objects, components and scripts, with
// only the members that the scripts in src/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        internal Object Copy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Loop.Clone(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Only a GameObject is queued as itself; any other object is queued here as null, whereas
        /// Unity also destroys components and assets.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Loop.destroys.Add((obj as GameObject, Time.time + t));
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Loop.scene?.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Loop.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => Loop.Tree(gameObject).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        Vector3 place;
        /// <summary>
        /// Setting this turns only this transform here, whereas in Unity the children turn with it.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        // Children move with their parent.
        public Vector3 position
        {
            get => place;
            set
            {
                Vector3 move = value - place;
                place = value;
                foreach (Transform child in children) child.position += move;
            }
        }

        public Vector3 eulerAngles
        {
            get => rotation.euler;
            set => rotation = new Quaternion { euler = value };
        }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        /// <summary>
        /// This matches only a direct child's exact name; Unity also follows slash-separated paths.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public void Translate(Vector3 v) => position += rotation * v;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Loop.Resume(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : Attribute
    {
    }
}
