// Stand-in for the Unity engine's player loop (no such type in Unity): the host program registers what its scenes
// hold, loads the first scene and calls Frame() once per frame. Frame runs what Unity runs in a frame, in its order:
// scene loads, Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, camera rendering (OnPreRender, OnRenderImage,
// OnPostRender of the cameras' scripts; no picture), OnGUI, end-of-frame coroutines, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeRecord> invokes = new List<InvokeRecord>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        private static readonly Dictionary<string, GameObject> loadedPrefabs = new Dictionary<string, GameObject>();
        private static readonly List<SceneLoad> sceneLoads = new List<SceneLoad>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<Coroutine, float> resumeAt = new Dictionary<Coroutine, float>();

        internal static string ActiveSceneName = "";
        private static string buildingScene;
        // Объекты, созданные, пока строится префаб (его дети), — часть префаба, а не сцены.
        internal static bool buildingPrefab;

        // Папка с текстовыми ресурсами (Resources.Load); по умолчанию Resources рядом с программой.
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        public static bool QuitRequested { get; internal set; }

        private class InvokeRecord
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        private class SceneLoad
        {
            public string name;
            public bool additive;
            public AsyncOperation operation;
        }

        public static void RegisterScene(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        // Что держит префаб из Resources (путь без расширения), там где коду это нужно; остальные префабы пустые.
        public static void RegisterPrefab(string path, Action<GameObject> build)
        {
            prefabs[path] = build;
            loadedPrefabs.Remove(path);
        }

        internal static GameObject LoadPrefab(string path)
        {
            GameObject prefab;
            if (loadedPrefabs.TryGetValue(path, out prefab))
                return prefab;
            Action<GameObject> build;
            if (!prefabs.TryGetValue(path, out build))
                return null;
            prefab = new GameObject(System.IO.Path.GetFileName(path), true);
            buildingPrefab = true;
            build(prefab);
            buildingPrefab = false;
            loadedPrefabs[path] = prefab;
            return prefab;
        }

        // Загрузка первой сцены при старте (как у Unity: сразу, до первого кадра).
        public static void LoadFirstScene(string sceneName)
        {
            LoadNow(new SceneLoad { name = sceneName });
        }

        // Всё состояние движка к начальному (для тестов).
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                go.DestroyNow();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            prefabs.Clear();
            loadedPrefabs.Clear();
            sceneLoads.Clear();
            resumeAt.Clear();
            ActiveSceneName = "";
            QuitRequested = false;
            Application.ResetLog();
            Time.Reset();
        }

        public static void Frame()
        {
            Time.BeginFrame();
            foreach (var load in sceneLoads.ToArray())
            {
                sceneLoads.Remove(load);
                LoadNow(load);
            }
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    CallMessage(b, "Start");
                }
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.BeginFixed();
                foreach (var b in behaviours.ToArray())
                    if (b.started && Alive(b))
                        CallMessage(b, "FixedUpdate");
                StepCoroutines(y => y is WaitForFixedUpdate, false);
                Time.EndFixed();
            }
            foreach (var b in behaviours.ToArray())
                if (b.started && Alive(b))
                    CallMessage(b, "Update");
            StepCoroutines(y => !(y is WaitForEndOfFrame) && !(y is WaitForFixedUpdate) && Ready(y), true);
            RunInvokes();
            foreach (var b in behaviours.ToArray())
                if (b.started && Alive(b))
                    CallMessage(b, "LateUpdate");
            // Cameras render in the order of the object list, not sorted by depth as in Unity.
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is Camera && ((Camera)c).enabled)
                            RenderCamera((Camera)c);
            // OnGUI runs once per frame here, while Unity calls it at least twice per frame, for
            // the layout and repaint events, and again for input events.
            foreach (var b in behaviours.ToArray())
                if (b.started && Alive(b))
                    CallMessage(b, "OnGUI");
            StepCoroutines(y => y is WaitForEndOfFrame, false);
            foreach (var d in destroys.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    destroys.Remove(d);
                    Object.DestroyImmediate(d.Key);
                }
            }
        }

        // Кадр камеры: OnPreRender, OnRenderImage (по цепочке скриптов) и OnPostRender её скриптов; картинки нет.
        private static void RenderCamera(Camera camera)
        {
            var scripts = new List<MonoBehaviour>();
            foreach (var c in camera.gameObject.components)
                if (c is MonoBehaviour && ((MonoBehaviour)c).started && Alive((MonoBehaviour)c))
                    scripts.Add((MonoBehaviour)c);
            foreach (var b in scripts)
                CallMessage(b, "OnPreRender");
            var source = new RenderTexture(camera.pixelWidth, camera.pixelHeight, 24);
            foreach (var b in scripts)
            {
                var m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null || !Alive(b))
                    continue;
                var destination = camera.targetTexture ?? new RenderTexture(camera.pixelWidth, camera.pixelHeight, 24);
                Call(b, m, new object[] { source, destination });
                source = destination;
            }
            foreach (var b in scripts)
                if (Alive(b))
                    CallMessage(b, "OnPostRender");
        }

        internal static IEnumerable<GameObject> Objects()
        {
            return objects.ToArray();
        }

        internal static void Register(GameObject go)
        {
            if (buildingScene != null)
                go.scene = buildingScene;
            objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            objects.Remove(go);
        }

        internal static void LoadScene(string sceneName, bool additive, AsyncOperation operation)
        {
            sceneLoads.Add(new SceneLoad { name = sceneName, additive = additive, operation = operation });
        }

        private static void LoadNow(SceneLoad load)
        {
            if (!load.additive)
            {
                foreach (var go in objects.ToArray())
                    if (go.transform.parent == null && go.scene != DontDestroyOnLoadScene)
                        go.DestroyNow();
                ActiveSceneName = load.name;
            }
            // Unity itself writes no such line when a scene loads.
            Debug.Log("Loading scene " + load.name + (load.additive ? " (additive)" : ""));
            Action build;
            // A name with nothing registered loads as an empty scene without any error, whereas
            // Unity logs an error for a scene that is not in the build.
            if (scenes.TryGetValue(load.name, out build))
            {
                buildingScene = load.name;
                try
                {
                    build();
                }
                finally
                {
                    buildingScene = null;
                }
            }
            if (load.operation != null)
                load.operation.finished = true;
        }

        private static bool Alive(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Wake(Component component)
        {
            var b = component as MonoBehaviour;
            if (b == null || b.awoken)
                return;
            b.awoken = true;
            behaviours.Add(b);
            CallMessage(b, "Awake");
            if (!b.destroyed && b.enabled)
                CallMessage(b, "OnEnable");
        }

        internal static void WakeHierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null)
                    continue;
                if (!b.awoken)
                    Wake(b);
                else if (b.enabled)
                    CallMessage(b, "OnEnable");
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    WakeHierarchy(child.gameObject);
        }

        internal static void DisableHierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b != null && b.awoken && b.enabled)
                    CallMessage(b, "OnDisable");
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    DisableHierarchy(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour behaviour, bool enabled)
        {
            var b = behaviour as MonoBehaviour;
            if (b != null && b.awoken)
                CallMessage(b, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Destroyed(Component component)
        {
            var b = component as MonoBehaviour;
            if (b == null)
                return;
            if (b.awoken)
            {
                if (b.enabled)
                    CallMessage(b, "OnDisable");
                CallMessage(b, "OnDestroy");
            }
            behaviours.Remove(b);
            StopAllCoroutines(b);
            CancelInvoke(b, null);
        }

        internal static void DestroyLater(Object obj, float time)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            MethodInfo found;
            if (messages.TryGetValue(key, out found))
                return found;
            for (var t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                    {
                        found = m;
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }

        private static void CallMessage(MonoBehaviour b, string name)
        {
            var m = FindMessage(b.GetType(), name, null);
            if (m == null || m.GetParameters().Length != 0)
                return;
            object result = Call(b, m, null);
            if (name == "Start" && result is IEnumerator)
                StartCoroutine(b, (IEnumerator)result);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            // An owner whose object is inactive still gets its coroutine started, with the first
            // step run at once; Unity logs an error and starts nothing.
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null)
                return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)owner)
                    StopCoroutine(co);
        }

        private static bool Ready(object y)
        {
            var wait = y as Coroutine;
            if (wait != null)
                return wait.done;
            var op = y as AsyncOperation;
            if (op != null)
                return op.isDone;
            return true;
        }

        private static void StepCoroutines(Func<object, bool> due, bool nextFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                // Coroutines end only when a step finds the owner destroyed or inactive, so an
                // object deactivated and reactivated between steps keeps them; Unity stops them on
                // deactivation.
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(co);
                    continue;
                }
                float at;
                if (co.waitFor is WaitForSeconds && resumeAt.TryGetValue(co, out at) && at > Time.time)
                    continue;
                if (nextFrame && co.stepFrame == Time.frameCount)
                    continue;
                if (due(co.waitFor))
                    Step(co);
            }
        }

        private static void Step(Coroutine co)
        {
            resumeAt.Remove(co);
            co.stepFrame = Time.frameCount;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(co);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        StopCoroutine(co);
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = y;
                var seconds = y as WaitForSeconds;
                if (seconds != null)
                    resumeAt[co] = Time.time + seconds.seconds;
                return;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeRecord { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(r => r.owner == (object)owner && (method == null || r.method == method));
        }

        private static void RunInvokes()
        {
            foreach (var r in invokes.ToArray())
            {
                if (r.time > Time.time || !invokes.Contains(r))
                    continue;
                if (r.repeat > 0f)
                    r.time += r.repeat;
                else
                    invokes.Remove(r);
                if (r.owner.destroyed)
                {
                    invokes.Remove(r);
                    continue;
                }
                var m = FindMessage(r.owner.GetType(), r.method, null);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + r.owner.GetType().Name + "." + r.method + " couldn't be called.");
                else
                    Call(r.owner, m, null);
            }
        }
    }
}
