// A stand-in for the Unity engine: the frame loop that a host drives, with the engine's messages,
// coroutines, serialized-field defaults and pending destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wait;
            public int frame;
        }

        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static int frame;

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool quit;

        /// <summary>Runs one frame of dt unscaled seconds.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            SceneManager.Process();
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
                Send(b, "Update");
            RunRoutines();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
                Send(b, "LateUpdate");
            foreach (Component c in Live().SelectMany(g => g.components).ToList())
                c.Tick();
            Physics2D.Step();
            foreach (Object o in doomed.ToList())
                DestroyNow(o);
            doomed.Clear();
            Input.EndFrame();
        }

        /// <summary>A prefab: kept out of the frame loop, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { prefab = true };
            objects.Remove(go);
            return go;
        }

        /// <summary>Destroys every object and clears scenes, input and time, for a new run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => !g.transform.parent).ToList())
                DestroyNow(go);
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            SceneManager.Reset();
            Input.Reset();
            Physics2D.Reset();
            Time.timeScale = 1;
            quit = false;
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => g.activeInHierarchy).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        internal static MethodInfo Message(Type type, string name, int args)
        {
            if (messages.TryGetValue((type, name, args), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return messages[(type, name, args)] = found;
        }

        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            if (!b || b.doomed || !b.gameObject.activeInHierarchy)
                return;
            MethodInfo m = Message(b.GetType(), name, arg == null ? 0 : 1);
            try
            {
                m?.Invoke(b, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException.GetType().Name + " in " + b.GetType().Name + "." + name + ": " + e.InnerException.Message);
            }
        }

        internal static void SendAll(GameObject go, string name, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                Send(b, name, arg);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (!b.live && !b.doomed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToList())
                Wake(c);
            foreach (Transform child in go.transform.children.ToList())
                WakeTree(child.gameObject);
        }

        static void Sleep(Component c)
        {
            if (c is MonoBehaviour b && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Activate(GameObject go, bool value)
        {
            if (value)
            {
                WakeTree(go);
                return;
            }
            foreach (Transform t in go.Tree())
                foreach (Component c in t.gameObject.components.ToList())
                    Sleep(c);
        }

        static IEnumerable<Transform> Tree(this GameObject go)
        {
            return new[] { go.transform }.Concat(go.transform.children.ToList().SelectMany(c => c.gameObject.Tree()));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is Component c)
            {
                c.doomed = false;
                Sleep(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)o;
            foreach (Transform t in go.Tree().ToList())
            {
                foreach (Component k in t.gameObject.components.ToList())
                {
                    Sleep(k);
                    k.destroyed = true;
                }
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var r = new Routine { owner = owner, steps = steps };
            if (Advance(r))
                routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            r.frame = frame;
            try
            {
                if (!r.steps.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.GetType().Name + " in a coroutine of " + r.owner.GetType().Name + ": " + e.Message);
                return false;
            }
            r.wait = r.steps.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner || r.owner.doomed || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    continue;
                }
                if (r.frame == frame || (r.wait -= Time.deltaTime) > 1e-4f)
                    continue;
                if (!Advance(r))
                    routines.Remove(r);
            }
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    yield return f;
        }

        /// <summary>Gives serialized strings, arrays and lists their loaded value: empty, not null.</summary>
        internal static void Defaults(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()).Where(f => Serialized(f) && f.GetValue(c) == null))
            {
                if (f.FieldType == typeof(string))
                    f.SetValue(c, "");
                else if (f.FieldType.IsArray)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Host).Assembly;
            foreach (FieldInfo f in Fields(from.GetType()).Where(f => engine || Serialized(f)))
                f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
                return copy;
            if (value is Array a)
            {
                var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    array.SetValue(Map(a.GetValue(i), map), i);
                return array;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copyList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copyList.Add(Map(item, map));
                return copyList;
            }
            return value;
        }
    }
}
