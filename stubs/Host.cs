// Stand-in for the Unity engine: the player loop. It builds registered scenes and prefabs, calls
// the MonoBehaviour messages by name, and runs frames with a fixed step. The example and the tests
// drive it; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float resumeAt;
        internal Coroutine waitFor;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Host
    {
        /// <summary>
        /// Each Frame is one step of 0.02 s, so deltaTime is always 0.02 and FixedUpdate runs once
        /// per frame. In Unity, deltaTime follows the real frame and FixedUpdate may run zero or
        /// several times.
        /// </summary>
        public const float Step = 0.02f;

        private class Delayed
        {
            public float due;
            public MonoBehaviour target;
            public string method;
            public Object obj;
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static List<GameObject> building;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Delayed> invokes = new List<Delayed>();
        private static readonly List<Delayed> destroys = new List<Delayed>();
        private static readonly List<KeyValuePair<string, LoadSceneMode>> loads = new List<KeyValuePair<string, LoadSceneMode>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string activeScene = "";
        private static int frameCount;

        /// <summary>
        /// Exceptions thrown by the scripts: Unity logs them and goes on, and so does the host.
        /// </summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>
        /// Forgets every object, scene, resource and pending call, and sets the clock back to 0.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var component in go.components) component.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            loads.Clear();
            scenes.Clear();
            resources.Clear();
            errors.Clear();
            Physics2D.touching.Clear();
            LayerMask.layers.RemoveRange(8, LayerMask.layers.Count - 8);
            activeScene = "";
            frameCount = 0;
            Time.time = 0;
            Input.Clear();
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Registers an asset for Resources.Load and LoadAll; several may share one path, as the
        /// sprites of one sheet do.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            if (!resources.ContainsKey(path)) resources[path] = new List<Object>();
            resources[path].Add(asset);
        }

        internal static IEnumerable<Object> Registered(string path)
        {
            return resources.Where(pair => pair.Key == path || pair.Key.StartsWith(path + "/")).SelectMany(pair => pair.Value);
        }

        /// <summary>
        /// Builds a prefab: its objects never run themselves, only their clones do.
        /// </summary>
        public static GameObject MakePrefab(Func<GameObject> build)
        {
            var outer = building;
            building = new List<GameObject>();
            var root = build();
            foreach (var go in building) go.asset = true;
            building = outer;
            return root;
        }

        public static int AddLayer(string name)
        {
            LayerMask.layers.Add(name);
            return LayerMask.layers.Count - 1;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.Round(seconds / Step); i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = Step;
            Time.time = frameCount * Step;
            var behaviours = StartNew();
            foreach (var behaviour in behaviours)
            {
                // Update comes before FixedUpdate here, and no LateUpdate is ever sent. Unity runs
                // FixedUpdate first and sends LateUpdate after Update.
                if (behaviour.started && Runs(behaviour)) Send(behaviour, "Update");
            }
            // What Update made starts before it meets the physics.
            behaviours = StartNew();
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && Runs(behaviour)) Send(behaviour, "FixedUpdate");
            }
            Physics2D.Simulate(Live().ToArray());
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.done) continue;
                if (!coroutine.owner) coroutine.done = true;
                else if (coroutine.waitFor != null ? coroutine.waitFor.done : coroutine.frame != frameCount && Time.time + 0.0001f >= coroutine.resumeAt) Advance(coroutine);
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
            foreach (var invoke in invokes.Where(call => call.due <= Time.time + 0.0001f).ToArray())
            {
                invokes.Remove(invoke);
                if (invoke.target) Send(invoke.target, invoke.method);
            }
            foreach (var behaviour in behaviours)
            {
                // OnGUI is sent once per frame here, while Unity sends it once per GUI event, so
                // often several times.
                if (Runs(behaviour)) Send(behaviour, "OnGUI");
            }
            Input.Clear();
            foreach (var destroy in destroys.Where(call => call.due <= Time.time + 0.0001f).ToArray())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.obj);
            }
            while (loads.Count > 0)
            {
                var load = loads[0];
                loads.RemoveAt(0);
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (var root in objects.Where(go => go.transform.parent == null && !go.keep).ToArray()) DestroyNow(root);
                    activeScene = load.Key;
                }
                // A scene that was never registered throws KeyNotFoundException here, while Unity
                // logs an error and loads nothing.
                Build(scenes[load.Key]);
            }
        }

        private static MonoBehaviour[] StartNew()
        {
            var behaviours = objects.ToArray().SelectMany(go => go.GetComponents<MonoBehaviour>()).ToArray();
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            return behaviours;
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.onEnabled && behaviour.isActiveAndEnabled;
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(go => !go.destroyed);
        }

        internal static void Created(GameObject go)
        {
            if (building != null)
            {
                building.Add(go);
                return;
            }
            go.live = true;
            objects.Add(go);
        }

        // A scene's objects are all built and wired before any of their Awake runs.
        private static void Build(Action build)
        {
            building = new List<GameObject>();
            build();
            var built = building;
            building = null;
            foreach (var go in built) Created(go);
            foreach (var go in built) Refresh(go);
        }

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            loads.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
        }

        private static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            foreach (var child in root.transform.children.ToArray()) list.AddRange(Tree(child.gameObject));
            return list;
        }

        /// <summary>
        /// Brings each behaviour under root in line with its object's state: Awake once the object is
        /// active, then OnEnable or OnDisable as it turns on or off. Coroutines stop with the object.
        /// </summary>
        internal static void Refresh(GameObject root)
        {
            foreach (var go in Tree(root))
            {
                foreach (var behaviour in go.GetComponents<MonoBehaviour>())
                {
                    if (go.destroyed) return;
                    if (go.activeInHierarchy && !behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Send(behaviour, "Awake");
                    }
                    bool on = behaviour.isActiveAndEnabled && !behaviour.destroyed;
                    if (on && !behaviour.onEnabled)
                    {
                        behaviour.onEnabled = true;
                        Send(behaviour, "OnEnable");
                    }
                    else if (!on && behaviour.onEnabled)
                    {
                        behaviour.onEnabled = false;
                        Send(behaviour, "OnDisable");
                    }
                    if (!go.activeInHierarchy) coroutines.ForEach(coroutine => coroutine.done |= coroutine.owner == behaviour);
                }
            }
        }

        /// <summary>
        /// Calls a message by name: the most derived declaration, public or not.
        /// </summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = target.GetType().FullName + "." + message;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (var type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == message);
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static void Advance(Coroutine coroutine)
        {
            coroutine.frame = frameCount;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                coroutine.done = true;
                return;
            }
            var wait = coroutine.routine.Current as WaitForSeconds;
            // Only WaitForSeconds and a Coroutine are waited on here. Anything else yielded, such
            // as WaitForFixedUpdate, waits one frame, unlike Unity.
            coroutine.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
            coroutine.waitFor = coroutine.routine.Current as Coroutine;
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new Delayed { due = Time.time + time, target = target, method = method });
        }

        internal static void Destroy(Object obj, float time)
        {
            destroys.Add(new Delayed { due = Time.time + time, obj = obj });
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var component = obj as Component;
            if (component != null)
            {
                // OnDestroy is never sent here, while Unity sends it to a destroyed behaviour that
                // had been active.
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && behaviour.onEnabled)
                {
                    behaviour.onEnabled = false;
                    Send(behaviour, "OnDisable");
                }
                return;
            }
            var root = obj as GameObject;
            if (root == null)
            {
                obj.destroyed = true;
                return;
            }
            var tree = Tree(root);
            foreach (var behaviour in tree.SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(b => b.onEnabled).ToArray())
            {
                behaviour.onEnabled = false;
                Send(behaviour, "OnDisable");
            }
            foreach (var go in tree)
            {
                go.destroyed = true;
                foreach (var each in go.components) each.destroyed = true;
                objects.Remove(go);
            }
            if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
        }

        /// <summary>
        /// Instantiate: new instances whose serialized fields are copied, references inside the
        /// cloned hierarchy pointing at the clones.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position)
        {
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name;
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var clones = new List<GameObject>();
            var root = CloneTree(source, null, map, clones);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            root.name = source.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            foreach (var go in clones) Created(go);
            if (root.live) Refresh(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> clones)
        {
            var go = new GameObject(source.name, false);
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActive(source.activeSelf);
            map[source] = go;
            foreach (var component in source.components)
            {
                if (!(component is Transform) || component.GetType() != typeof(Transform))
                {
                    go.Attach((Component)Activator.CreateInstance(component.GetType(), true));
                }
                map[component] = component is Transform ? go.transform : go.components.Last();
            }
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            clones.Add(go);
            foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map, clones);
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || field.IsNotSerialized) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    object value;
                    if (Copy(field.GetValue(source), map, out value)) field.SetValue(target, value);
                }
            }
        }

        // Unity's rules: engine objects by reference (mapped into the clone), values and strings
        // as they are, arrays and lists copied, [Serializable] classes cloned; nothing else.
        private static bool Copy(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            var obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped)) result = mapped;
                return true;
            }
            var type = value.GetType();
            if (value is Array || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var items = new List<object>();
                foreach (var item in (IEnumerable)value)
                {
                    object copied;
                    Copy(item, map, out copied);
                    items.Add(copied);
                }
                var array = value as Array;
                if (array != null)
                {
                    var copy = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++) copy.SetValue(items[i], i);
                    result = copy;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in items) list.Add(item);
                    result = list;
                }
                return true;
            }
            if (type.IsSerializable && !(value is Delegate) && !(type.Namespace ?? "").StartsWith("System"))
            {
                result = Activator.CreateInstance(type, true);
                CopyFields(value, result, map);
                return true;
            }
            return false;
        }
    }
}
