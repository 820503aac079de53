// Stand-in for the Unity engine: the world and the frame loop (lifecycle messages, coroutines,
// Invoke, fixed steps, end-of-frame destruction). The host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>An engine component (not a script) that acts when its object becomes active.</summary>
    internal interface IActivation { void Activated(); }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<Component> pendingAwake = new List<Component>();
        internal static int building;
        internal static int sceneHandle = 1;
        internal static float fixedAccumulator;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public float time; }

        internal static void Register(GameObject go)
        {
            go.sceneHandle = sceneHandle;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy) yield break;
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject, includeInactive)) yield return g;
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        internal static object CallForResult(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            // The message's exception is rethrown with its own stack and leaves the frame loop,
            // while Unity logs an exception from a script message and goes on with the other
            // scripts.
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
        }

        /// <summary>Calls a message by name; a message returning IEnumerator runs as a coroutine.</summary>
        internal static bool Message(MonoBehaviour mb, string name, object arg = null)
        {
            if (!mb || Find(mb.GetType(), name) == null) return false;
            if (CallForResult(mb, name, arg) is IEnumerator routine) StartCoroutine(mb, routine, null);
            return true;
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.activeInHierarchy) return;
            if (building > 0) { pendingAwake.Add(c); return; }
            if (c is IActivation a) a.Activated();
            if (c is MonoBehaviour mb) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb && mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy) { mb.enableCalled = true; Message(mb, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Message(mb, "OnDisable");
        }

        /// <summary>Engine components that start when their object becomes active (playOnAwake sound and particles).</summary>
        static void Activated(GameObject go)
        {
            foreach (IActivation a in Tree(go, false).SelectMany(g => g.components.OfType<IActivation>()).ToList())
                if (building > 0) pendingAwake.Add((Component)a); else a.Activated();
        }

        internal static void EndBuild()
        {
            if (--building > 0) return;
            var list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Component c in list.Distinct())
            {
                if (c is IActivation a && c && c.gameObject.activeInHierarchy) a.Activated();
                if (c is MonoBehaviour mb) Wake(mb);
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            var behaviours = Tree(go, true).Where(g => g.activeSelf || g == go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            if (nowActive)
            {
                Activated(go);
                if (building > 0) { pendingAwake.AddRange(behaviours); return; }
                foreach (MonoBehaviour mb in behaviours) Wake(mb);
            }
            else
            {
                StopCoroutines(c => behaviours.Contains(c.owner));
                foreach (MonoBehaviour mb in behaviours) Sleep(mb);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (building > 0) { if (enabled) pendingAwake.Add(mb); return; }
            if (enabled) Wake(mb); else Sleep(mb);
        }

        // ---- destruction ----
        internal static void Destroy(Object obj, float delay)
        {
            if (obj) pendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(r => r.owner == mb);
                    invokes.RemoveAll(i => i.owner == mb);
                    Sleep(mb);
                    if (mb.awoken) Message(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- instantiation ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var map0 = new Dictionary<object, object>();
                Object copy = (Object)Clone(original);
                CopyFields(copy, map0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject rootCopy = CloneTree(source, null, map);
            rootCopy.name = source.name + "(Clone)";
            foreach (object clone in map.Values.ToList()) if (clone is Component c) CopyFields(c, map);
            Transform rt = rootCopy.transform;
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            if (rootCopy.activeInHierarchy)
            {
                Activated(rootCopy);
                if (building > 0) pendingAwake.AddRange(Tree(rootCopy, false).SelectMany(g => g.components.OfType<MonoBehaviour>()));
                else foreach (GameObject g in Tree(rootCopy, false).ToList()) foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            }
            return original is GameObject ? rootCopy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(true) { name = source.name, tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, private and non-serialized ones too, and
                // CopyFields later remaps them all; Unity's Instantiate copies only serialized
                // fields, so there a private field without SerializeField keeps its initializer
                // value.
                Component cc = (Component)Clone(c);
                if (cc is MonoBehaviour mb) { mb.awoken = mb.started = mb.enableCalled = false; }
                if (cc is Transform t) { t.children = new List<Transform>(); t.parentValue = parent; parent?.children.Add(t); }
                copy.Attach(cc);
                map[c] = cc;
            }
            Register(copy);
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object Clone(object o) => memberwise.Invoke(o, null);

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.DeclaringType != typeof(Transform) && f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Behaviour)) yield return f;
        }

        /// <summary>Deep-copies serialized data of a copy and points references inside the copied tree at the copy.</summary>
        static void CopyFields(object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (!f.IsInitOnly || !f.FieldType.IsValueType) f.SetValue(target, Remap(f.GetValue(target), map, 0));
        }

        static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : value;
            Type t = value.GetType();
            if (t.IsPrimitive || value is string || t.IsEnum || value is Delegate) return value;
            if (map.TryGetValue(value, out object done)) return done;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                map[value] = copy;
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object item in (IList)value) list.Add(Remap(item, map, depth + 1));
                return list;
            }
            if (!t.IsSerializable || t.Namespace?.StartsWith("System") == true) return value;
            object clone = Clone(value);
            if (!t.IsValueType) map[value] = clone;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(clone, Remap(f.GetValue(clone), map, depth + 1));
            return clone;
        }

        /// <summary>
        /// As the engine's serializer does for a new component, fills its serialized fields left null:
        /// strings, arrays and lists empty, serializable classes new.
        /// </summary>
        internal static void Deserialize(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    object value = ft == typeof(string) ? "" :
                        ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) :
                        ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(ft) :
                        depth < 7 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : null;
                    if (value == null) continue;
                    f.SetValue(target, value);
                    if (!(value is string) && !(value is IList)) Deserialize(value, depth + 1);
                }
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.Where(c => match(c)).ToList()) { c.finished = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (!co.finished)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.finished = true; coroutines.Remove(co); }
                    continue;
                }
                if (co.finished) return;
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                else if (y is WaitForSecondsRealtime wr) co.resumeAt = Time.realtimeSinceStartup + wr.waitTime;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame, bool fixedStep)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (w is WaitForFixedUpdate) return fixedStep;
            if (endOfFrame || fixedStep) return false;
            switch (w)
            {
                case null: return co.lastFrame < Time.frameCount;
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.finished;
                default: return co.lastFrame < Time.frameCount;
            }
        }

        static void RunCoroutines(bool endOfFrame, bool fixedStep)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.finished && co.owner && Ready(co, endOfFrame, fixedStep)) Advance(co);
                else if (!co.owner) { co.finished = true; coroutines.Remove(co); }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time });

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.OrderBy(i => i.time).ToList())
            {
                if (!invokes.Contains(i) || Time.time < i.time) continue;
                invokes.Remove(i);
                // An owner that lacks the method is skipped without a log, while Unity logs an
                // error when an invoked method can't be called.
                if (i.owner) Message(i.owner, i.method);
            }
        }

        // ---- the frame ----
        static List<MonoBehaviour> Live() =>
            objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled && m.awoken).ToList();

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Live()) if (mb && mb.isActiveAndEnabled && mb.started) Message(mb, message);
        }

        internal static void Quit() { foreach (MonoBehaviour mb in Live()) Message(mb, "OnApplicationQuit"); }

        internal static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            Time.unscaledTime += dt;
            // deltaTime is not capped here; Unity clamps it to Time.maximumDeltaTime, so a long
            // frame here advances time, and runs fixed steps, for all of dt.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Input.NextFrame();
            SceneManagement.SceneManager.RunPendingLoad();

            foreach (MonoBehaviour mb in Live()) if (mb && mb.isActiveAndEnabled && !mb.started) { mb.started = true; Message(mb, "Start"); }

            fixedAccumulator += Time.deltaTime;
            float frameTime = Time.time;
            while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedTimeStep = true;
                float saved = Time.deltaTime;
                // Only deltaTime is switched: Time.time inside FixedUpdate stays the frame's time
                // here, where Unity returns Time.fixedTime.
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                RunCoroutines(false, true);
                Time.deltaTime = saved;
                Time.inFixedTimeStep = false;
            }

            Each("Update");
            RunCoroutines(false, false);
            RunInvokes();
            SceneManagement.SceneManager.UpdateAsyncLoads();
            Each("LateUpdate");
            RunCoroutines(true, false);

            foreach (var d in pendingDestroy.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void Clear()
        {
            building = 0;
            pendingAwake.Clear();
            // As at an unload: scripts get OnDisable and OnDestroy and can let go of static events.
            foreach (GameObject root in objects.Where(g => g && g.transform.parent == null).ToList())
                try { DestroyNow(root); } catch (Exception e) { Debug.LogException(e); }
            foreach (GameObject g in objects.ToList()) g.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            fixedAccumulator = 0;
        }
    }
}
