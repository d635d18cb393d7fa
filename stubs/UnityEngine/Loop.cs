// Stand-in for the Unity engine, not the engine itself: the small frame loop that the host drives.
// The host registers its scenes and assets here, loads a scene and runs frames; scripts' messages
// are found by name, whatever their access, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Loop
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public static readonly List<(Rect rect, Texture2D image)> Drawn = new List<(Rect, Texture2D)>();
        internal static Scene scene;
        internal static string pending;
        internal static readonly List<(GameObject obj, float at)> destroys = new List<(GameObject, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // The active scene's objects, children included.
        public static List<GameObject> Objects => scene.objects;

        // Swaps the scene at once: the old scene's objects stop, the new one is built by the host.
        public static void Load(string name)
        {
            scene?.objects.ToList().ForEach(Mark);
            destroys.Clear();
            pending = null;
            scene = new Scene { name = name };
            Scenes[name]();
        }

        public static void Frame()
        {
            float dt = 0.02f * Time.timeScale;
            Time.time += dt;
            Time.deltaTime = dt;
            foreach (MonoBehaviour m in Scripts().Where(m => !m.started))
            {
                m.started = true;
                Send(m, "Start");
            }
            if (dt > 0)
            {
                Each("FixedUpdate");
                Physics.Step(dt);
            }
            Each("Update");
            var due = routines.Where(r => r.at <= Time.time).ToList();
            routines.RemoveAll(r => r.at <= Time.time);
            foreach (var r in due.Where(r => r.owner)) Resume(r.owner, r.routine);
            Drawn.Clear();
            Each("OnGUI");
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                Tree(d.obj).ToList().ForEach(Mark);
                d.obj.transform.SetParent(null);
            }
            if (pending != null) Load(pending);
            Input.Clear();
        }

        static List<MonoBehaviour> Scripts() => Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Each(string message) => Scripts().ForEach(m => Send(m, message));

        internal static void Send(MonoBehaviour m, string message, object arg = null)
        {
            if (!m || !m.gameObject.activeInHierarchy) return;
            if (!messages.TryGetValue((m.GetType(), message), out MethodInfo method))
                messages[(m.GetType(), message)] = method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(m, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        // Runs a coroutine to its next yield; a WaitForSeconds counts scaled game time.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

        static void Mark(GameObject g)
        {
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            scene.objects.Remove(g);
        }

        // Copies the object with its components (field values copied, references to other objects
        // shared) and its children, into the active scene.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)c.Copy();
                k.gameObject = copy;
                if (k is MonoBehaviour m) m.started = false;
                copy.components.Add(k);
            }
            foreach (Transform child in original.transform.children) Clone(child.gameObject, copy.transform);
            return copy;
        }
    }
}
