// Stand-in for the Unity engine: the player loop that Unity runs and a host entry that Unity does
// not have. The host builds the scene, calls Step once a frame, sends OnApplicationPause and, in
// tests, Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, double at, int frame)> s_invokes =
            new List<(MonoBehaviour, string, double, int)>();
        private static readonly HashSet<(SphereCollider, SphereCollider)> s_contacts = new HashSet<(SphereCollider, SphereCollider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        private static double s_time;
        private static int s_frame;
        private static int s_cloning;

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            s_time += Time.deltaTime;
            s_frame++;
            foreach (MonoBehaviour b in ActiveBehaviours())
            {
                if (b.m_started || b.m_destroyed || !b.gameObject.activeInHierarchy) continue;
                b.m_started = true;
                if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }
            foreach (MonoBehaviour b in ActiveBehaviours())
                if (b.m_started && !b.m_destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            RunInvokes();
            RunCoroutines();
            RunTriggers();
            FlushDestroyed();
        }

        /// <summary>The phone pausing (true) or resuming (false) the app.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in ActiveBehaviours()) Call(b, "OnApplicationPause", paused);
        }

        /// <summary>Destroys the whole scene at once and sets time, input and Random back.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_contacts.Clear();
            s_time = 0;
            s_frame = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Application.platform = RuntimePlatform.WindowsEditor;
            Input.SetAxis("Horizontal", 0);
            Input.SetTouches();
            Random.s_random = new System.Random(1);
        }

        private static List<MonoBehaviour> ActiveBehaviours() =>
            s_objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Calls a method found by name on the class or its bases, at any access level.</summary>
        internal static object Call(MonoBehaviour target, string methodName, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method is null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown by a script and goes on with the frame.
                Debug.LogError($"{e.InnerException.GetType().Name} in {target.GetType().Name}.{methodName}: {e.InnerException.Message}");
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found is null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name);
            return s_methods[(type, name)] = found;
        }

        /// <summary>Awake, once, for each behaviour under go that is active in the hierarchy.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (s_cloning > 0 || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_awoken && !b.m_destroyed)
                {
                    b.m_awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { m_owner = owner, m_routine = routine };
            if (Advance(coroutine)) s_coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>Runs to the next yield; false when the routine has ended.</summary>
        private static bool Advance(Coroutine c)
        {
            if (!c.m_routine.MoveNext()) return false;
            c.m_resumeFrame = s_frame + 1;
            c.m_resumeAt = c.m_routine.Current is WaitForSeconds wait ? s_time + wait.m_seconds : 0;
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy)
                    s_coroutines.Remove(c);
                else if (s_frame >= c.m_resumeFrame && s_time >= c.m_resumeAt - 1e-6 && !Advance(c))
                    s_coroutines.Remove(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) =>
            s_invokes.Add((owner, method, s_time + time, s_frame));

        private static void RunInvokes()
        {
            foreach (var invoke in s_invokes.ToArray())
            {
                if (invoke.owner.m_destroyed)
                    s_invokes.Remove(invoke);
                else if (s_frame > invoke.frame && s_time >= invoke.at - 1e-6)
                {
                    s_invokes.Remove(invoke);
                    Call(invoke.owner, invoke.method);
                }
            }
        }

        /// <summary>OnTriggerEnter to both sides when two active spheres begin to overlap.</summary>
        private static void RunTriggers()
        {
            var spheres = s_objects.Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<SphereCollider>()).Where(c => c != null)
                .Select(c => (collider: c, centre: c.transform.position, radius: c.radius * MaxScale(c.transform)))
                .ToList();
            var touching = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Count; i++)
            {
                for (int j = i + 1; j < spheres.Count; j++)
                {
                    var (a, b) = (spheres[i], spheres[j]);
                    if ((a.centre - b.centre).magnitude > a.radius + b.radius) continue;
                    touching.Add((a.collider, b.collider));
                    if (s_contacts.Contains((a.collider, b.collider))) continue;
                    SendTrigger(a.collider, b.collider);
                    SendTrigger(b.collider, a.collider);
                }
            }
            s_contacts.Clear();
            s_contacts.UnionWith(touching);
        }

        private static float MaxScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        private static void SendTrigger(Collider to, Collider other)
        {
            foreach (MonoBehaviour b in to.gameObject.m_components.OfType<MonoBehaviour>().ToArray())
                Call(b, "OnTriggerEnter", other);
        }

        private static void FlushDestroyed()
        {
            foreach (Object obj in s_destroyQueue.ToArray())
            {
                if (obj is GameObject go)
                {
                    go.transform.parent?.m_children.Remove(go.transform);
                    MarkDestroyed(go);
                }
                else if (obj is Component c)
                {
                    c.m_destroyed = true;
                    c.gameObject.m_components.Remove(c);
                }
            }
            s_destroyQueue.Clear();
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
            s_objects.Remove(go);
            foreach (Transform child in go.transform.m_children) MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// Copies the object tree: names, tags, active flags, local transforms and each component's
        /// serialized fields, with references into the tree pointed at the copy. The copy is a root
        /// unless a parent is given; its behaviours wake when awake is set and it is active.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent = null, bool awake = true)
        {
            var map = new Dictionary<Object, Object>();
            s_cloning++;
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component source) CopyFields(source, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            s_cloning--;
            if (awake) AwakeTree(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.m_components.Skip(1))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform.m_children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            copy.SetActive(original.activeSelf);
            return copy;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic ? !f.IsInitOnly && !f.IsNotSerialized : f.IsDefined(typeof(SerializeField));
                    if (serialized) f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
