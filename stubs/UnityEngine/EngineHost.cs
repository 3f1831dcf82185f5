// Stand-in for the Unity engine: EngineHost, the part Unity hides from scripts: the frame loop, the scene and asset registry, input injection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private class SceneEntry
        {
            public int build_index;
            public Action build;
        }

        private class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method_name;
            public float at;
        }

        private class TimedDestroy
        {
            public Object target;
            public float at;
        }

        // Live objects in creation order; prefabs and other assets are not among them.
        internal static readonly List<GameObject> live_objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, TextAsset> text_assets = new Dictionary<string, TextAsset>();
        // Above zero while a scene or an Instantiate is built: Awake waits for the end of it.
        internal static int build_depth;
        private static int asset_depth;
        private static readonly List<GameObject> deferred = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> start_queue = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Object> destroy_queue = new List<Object>();
        private static readonly List<TimedDestroy> timed_destroys = new List<TimedDestroy>();
        private static readonly Dictionary<string, SceneEntry> scenes = new Dictionary<string, SceneEntry>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        private static string pending_scene;
        private static int next_scene_handle;
        private static bool in_frame;
        // Scripts running (a message, Invoke, coroutine step) or a scene loading: a LoadScene then waits for the frame end.
        private static int script_depth;
        private static bool quit_sent;

        private static readonly List<Touch> host_touches = new List<Touch>();
        private static readonly HashSet<KeyCode> host_keys = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> host_axes = new Dictionary<string, float>();
        private static bool host_mouse;
        private static Vector3 host_mouse_position;
        private static string prefs_folder = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs");

        // Seconds of real time one Step stands for.
        public static float FrameTime = 1f / 30f;
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        // The app's own data folder on the device; screenshots go there.
        public static string PersistentDataFolder = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static Vector3 Acceleration;
        // Application.OpenURL calls, in order.
        public static readonly List<string> OpenedURLs = new List<string>();
        // Set by Application.Quit; OnApplicationQuit is sent at the end of that frame.
        public static bool QuitRequested;

        // After each FixedUpdate pass: physics runs here.
        public static event Action FixedStepped;
        // After LateUpdate, before the end-of-frame destroys: visibility checks run here.
        public static event Action FrameEnded;
        // Lets the other engine parts forget their state on Reset.
        internal static event Action Resetting;

        public static string PrefsFolder
        {
            get { return prefs_folder; }
            set
            {
                prefs_folder = value;
                PlayerPrefs.Unload();
            }
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes[name] = new SceneEntry { build_index = buildIndex, build = build };
        }

        // Objects made by build are assets: not live, sent no messages, not found by Find.
        public static T BuildAsset<T>(string path, Func<T> build) where T : Object
        {
            Object existing;
            if (path != null && assets.TryGetValue(path, out existing)) return (T)existing;
            T result;
            asset_depth++;
            try
            {
                result = build();
            }
            finally
            {
                asset_depth--;
            }
            if (path != null) assets[path] = result;
            return result;
        }

        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            Touch touch = new Touch { finger_id = fingerId, touch_position = position, touch_phase = phase };
            int index = host_touches.FindIndex(t => t.finger_id == fingerId);
            if (index >= 0 && phase != TouchPhase.Began) touch.delta_position = host_touches[index].delta_position + (position - host_touches[index].touch_position);
            if (index >= 0) host_touches[index] = touch;
            else host_touches.Add(touch);
        }

        public static void ClearTouches()
        {
            host_touches.Clear();
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) host_keys.Add(key);
            else host_keys.Remove(key);
        }

        public static void SetMouse(Vector3 position, bool button0)
        {
            host_mouse_position = position;
            host_mouse = button0;
        }

        public static void SetAxis(string axisName, float value)
        {
            host_axes[axisName] = value;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        public static void RunSeconds(float s)
        {
            RunFrames((int)Math.Ceiling(s / FrameTime - 0.0001f));
        }

        // One frame, in Unity's order.
        public static void Step()
        {
            in_frame = true;
            Time.frame_count++;
            Time.realtime += FrameTime;
            Time.scaled_delta = Math.Min(FrameTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.scaled_time += Time.scaled_delta;
            TakeInput();
            RunStarts();
            while (Time.fixed_time + Time.fixedDeltaTime <= Time.scaled_time + 0.00001f)
            {
                Time.fixed_time += Time.fixedDeltaTime;
                Time.in_fixed = true;
                SendToAll("FixedUpdate", true);
                Raise(FixedStepped);
                Time.in_fixed = false;
            }
            RunStarts();
            SendToAll("Update", true);
            ResumeCoroutines(false);
            RunInvokes();
            SendToAll("LateUpdate", true);
            Raise(FrameEnded);
            ResumeCoroutines(true);
            foreach (TimedDestroy timed in timed_destroys.ToArray())
            {
                if (Time.scaled_time < timed.at) continue;
                timed_destroys.Remove(timed);
                if (!destroy_queue.Contains(timed.target)) destroy_queue.Add(timed.target);
            }
            ProcessDestroys();
            if (pending_scene != null)
            {
                string name = pending_scene;
                pending_scene = null;
                LoadSceneNow(name);
            }
            if (QuitRequested && !quit_sent) Quit();
            in_frame = false;
            foreach (Touch touch in host_touches.ToArray())
            {
                if (touch.touch_phase == TouchPhase.Ended || touch.touch_phase == TouchPhase.Canceled) host_touches.Remove(touch);
                else host_touches[host_touches.IndexOf(touch)] = new Touch { finger_id = touch.finger_id, touch_position = touch.touch_position, touch_phase = TouchPhase.Stationary };
            }
        }

        public static void Pause(bool paused)
        {
            SendToAll("OnApplicationPause", false, paused);
            if (paused) PlayerPrefs.Save();
        }

        public static void Focus(bool focused)
        {
            SendToAll("OnApplicationFocus", false, focused);
        }

        // OnApplicationQuit, then PlayerPrefs written, as when the app closes.
        public static void Quit()
        {
            quit_sent = true;
            SendToAll("OnApplicationQuit", false);
            PlayerPrefs.Save();
        }

        // A fresh engine: every object is gone (and compares equal to null), every setting back to its default.
        public static void Reset()
        {
            foreach (GameObject go in live_objects) MarkDestroyed(go);
            foreach (Object asset in assets.Values)
            {
                if (asset is GameObject) MarkDestroyed((GameObject)asset);
                else if ((object)asset != null) asset.destroyed = true;
            }
            live_objects.Clear();
            assets.Clear();
            text_assets.Clear();
            deferred.Clear();
            behaviours.Clear();
            start_queue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroy_queue.Clear();
            timed_destroys.Clear();
            scenes.Clear();
            build_depth = 0;
            asset_depth = 0;
            script_depth = 0;
            pending_scene = null;
            next_scene_handle = 0;
            in_frame = false;
            quit_sent = false;
            QuitRequested = false;
            OpenedURLs.Clear();
            host_touches.Clear();
            host_keys.Clear();
            host_axes.Clear();
            host_mouse = false;
            host_mouse_position = Vector3.zero;
            Acceleration = Vector3.zero;
            FrameTime = 1f / 30f;
            Input.frame_touches = new Touch[0];
            Input.frame_keys = new HashSet<KeyCode>();
            Input.last_keys = new HashSet<KeyCode>();
            Input.frame_mouse = false;
            Input.last_mouse = false;
            Input.frame_mouse_position = Vector3.zero;
            Input.frame_acceleration = Vector3.zero;
            Input.frame_axes = new Dictionary<string, float>();
            Time.Reset();
            Screen.Reset();
            Application.Reset();
            SceneManager.Reset();
            PlayerPrefs.Unload();
            Raise(Resetting);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.game_object);
        }

        private static void TakeInput()
        {
            Input.last_keys = Input.frame_keys;
            Input.frame_keys = new HashSet<KeyCode>(host_keys);
            Input.last_mouse = Input.frame_mouse;
            Input.frame_mouse = host_mouse;
            Input.frame_mouse_position = host_mouse_position;
            Input.frame_touches = host_touches.ToArray();
            Input.frame_acceleration = Acceleration;
            Input.frame_axes = new Dictionary<string, float>(host_axes);
        }

        private static void Raise(Action hook)
        {
            if (hook == null) return;
            foreach (Action handler in hook.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // ---- objects and their scripts' life

        internal static void RegisterGameObject(GameObject go)
        {
            if (asset_depth > 0)
            {
                go.is_asset = true;
                return;
            }
            live_objects.Add(go);
            if (build_depth > 0)
            {
                go.pending_awake = true;
                deferred.Add(go);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb == null || component.game_object.is_asset) return;
            behaviours.Add(mb);
            if (component.game_object.activeInHierarchy) ActivateBehaviour(mb);
        }

        // Awake the first time, then OnEnable when enabled; Start waits for the next Update pass.
        private static void ActivateBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.game_object;
            if (mb.destroyed || go.is_asset || go.pending_awake) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                SendTo(mb, "Awake");
            }
            if (mb.behaviour_enabled && !mb.live_enabled && !mb.destroyed && go.activeInHierarchy)
            {
                mb.live_enabled = true;
                SendTo(mb, "OnEnable");
                if (!mb.started && !mb.start_queued)
                {
                    mb.start_queued = true;
                    start_queue.Add(mb);
                }
            }
        }

        internal static void EnableBehaviour(MonoBehaviour mb)
        {
            if (mb.awoken && mb.game_object.activeInHierarchy) ActivateBehaviour(mb);
        }

        internal static void DisableBehaviour(MonoBehaviour mb)
        {
            if (!mb.live_enabled) return;
            mb.live_enabled = false;
            SendTo(mb, "OnDisable");
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour) ActivateBehaviour((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.game_object.active_self && go.activeInHierarchy) ActivateTree(child.game_object);
            }
        }

        // OnDisable, and the coroutines stop, as when Unity deactivates an object.
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                DisableBehaviour(mb);
                StopAllCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.game_object.active_self) DeactivateTree(child.game_object);
            }
        }

        // Awake and OnEnable for what a scene build or an Instantiate made, in creation order.
        internal static void AwakeDeferred()
        {
            while (deferred.Count > 0)
            {
                GameObject[] made = deferred.ToArray();
                deferred.Clear();
                foreach (GameObject go in made) go.pending_awake = false;
                foreach (GameObject go in made)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (go.destroyed || !go.activeInHierarchy) break;
                        if (c is MonoBehaviour) ActivateBehaviour((MonoBehaviour)c);
                    }
                }
            }
        }

        private static void RunStarts()
        {
            while (start_queue.Count > 0)
            {
                MonoBehaviour[] queued = start_queue.ToArray();
                start_queue.Clear();
                foreach (MonoBehaviour mb in queued)
                {
                    mb.start_queued = false;
                    if (mb.destroyed || mb.started || !mb.live_enabled || destroy_queue.Contains(mb)) continue;
                    mb.started = true;
                    SendTo(mb, "Start");
                }
            }
        }

        // ---- messages

        // The method of that name on the script's class or its bases, private ones too.
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            (Type, string, Type) key = (type, name, argType);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] parameters = m.GetParameters();
                    if (parameters.Length == 0 || (parameters.Length == 1 && argType != null && parameters[0].ParameterType.IsAssignableFrom(argType)))
                    {
                        if (found == null || parameters.Length == 1) found = m;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        // Exceptions from scripts are logged and the loop goes on, as in Unity.
        internal static object CallMethod(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            object result = null;
            script_depth++;
            try
            {
                // Any method that returns an IEnumerator is then run as a coroutine, whatever the
                // message, including Awake; Unity runs Start as a coroutine but not Awake.
                result = method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            finally
            {
                script_depth--;
            }
            // A message written as a coroutine (IEnumerator Start) runs as one.
            if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
            return result;
        }

        private static void SendTo(MonoBehaviour mb, string name)
        {
            MethodInfo method = FindMethod(mb.GetType(), name, null);
            if (method != null) CallMethod(mb, method, null);
        }

        // To every enabled script on an active object; with startedOnly, to those whose Start has run.
        // A script that is to be destroyed at the end of the frame gets no further messages.
        private static void SendToAll(string name, bool startedOnly, params object[] args)
        {
            Type arg_type = args.Length > 0 ? args[0].GetType() : null;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.live_enabled || (startedOnly && !mb.started) || destroy_queue.Contains(mb)) continue;
                MethodInfo method = FindMethod(mb.GetType(), name, arg_type);
                if (method != null) CallMethod(mb, method, method.GetParameters().Length == 1 ? args : null);
            }
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.game_object.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, method_name = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour owner, string methodName)
        {
            MethodInfo method = FindMethod(owner.GetType(), methodName, null);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            try
            {
                return (IEnumerator)method.Invoke(owner, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Runs the coroutine until its next yield and notes what it waits for.
        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                script_depth++;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                finally
                {
                    script_depth--;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                co.wait_frame = Time.frame_count;
                if (current is WaitForSeconds)
                {
                    co.wait = Coroutine.Wait.Seconds;
                    co.wait_until = Time.time + ((WaitForSeconds)current).seconds;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    co.wait = Coroutine.Wait.EndOfFrame;
                    return;
                }
                if (current is Coroutine)
                {
                    if (((Coroutine)current).done) continue;
                    co.wait = Coroutine.Wait.Routine;
                    co.wait_for = (Coroutine)current;
                    return;
                }
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                // Any other yielded value waits one frame, including WaitForFixedUpdate and
                // AsyncOperation, which in Unity wait for the next FixedUpdate and for the
                // operation to finish.
                co.wait = Coroutine.Wait.NextFrame;
                return;
            }
        }

        // The ones waiting on a finished coroutine go on at once.
        private static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine waiting in coroutines.ToArray())
            {
                if (!waiting.done && waiting.wait == Coroutine.Wait.Routine && waiting.wait_for == co)
                {
                    waiting.wait_for = null;
                    Advance(waiting);
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (endOfFrame)
                {
                    if (co.wait != Coroutine.Wait.EndOfFrame) continue;
                }
                else
                {
                    if (co.wait_frame >= Time.frame_count) continue;
                    if (co.wait != Coroutine.Wait.NextFrame && !(co.wait == Coroutine.Wait.Seconds && Time.time >= co.wait_until)) continue;
                }
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
            {
                if ((object)co.owner == owner && co.routine == routine) co.done = true;
            }
        }

        private static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if ((object)co.owner == owner) co.done = true;
            }
        }

        // ---- Invoke

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
        {
            invokes.Add(new PendingInvoke { owner = owner, method_name = methodName, at = Time.time + time });
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (invoke.owner.destroyed)
                {
                    invokes.Remove(invoke);
                    continue;
                }
                if (Time.time < invoke.at) continue;
                invokes.Remove(invoke);
                MethodInfo method = FindMethod(invoke.owner.GetType(), invoke.method_name, null);
                if (method == null) Debug.LogError("Trying to Invoke method: " + invoke.owner.GetType().Name + "." + invoke.method_name + " couldn't be called.");
                else CallMethod(invoke.owner, method, null);
            }
        }

        // ---- Destroy

        internal static void QueueDestroy(Object target, float t)
        {
            if (t > 0f) timed_destroys.Add(new TimedDestroy { target = target, at = Time.scaled_time + t });
            else if (!destroy_queue.Contains(target)) destroy_queue.Add(target);
        }

        private static void ProcessDestroys()
        {
            while (destroy_queue.Count > 0)
            {
                Object[] queued = destroy_queue.ToArray();
                destroy_queue.Clear();
                foreach (Object target in queued) DestroyNow(target);
            }
            live_objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            coroutines.RemoveAll(co => co.done);
        }

        private static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject)
            {
                GameObject go = (GameObject)target;
                if (go.is_asset)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                Transform parent = go.transform.parent_transform;
                if ((object)parent != null) parent.children.Remove(go.transform);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (target is Component)
            {
                Component c = (Component)target;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    DisableBehaviour(mb);
                    StopAllCoroutines(mb);
                    if (mb.awoken) SendTo(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.game_object.components.Remove(c);
            }
            else target.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                StopAllCoroutines(mb);
                if (mb.awoken) SendTo(mb, "OnDestroy");
            }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.game_object);
        }

        // ---- scenes

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // A request made outside a frame, a script or a scene build loads the scene at once;
            // in Unity, SceneManager.LoadScene always finishes in a later frame.
            if (in_frame || script_depth > 0 || build_depth > 0) pending_scene = name;
            else LoadSceneNow(name);
        }

        // The old scene goes but for what DontDestroyOnLoad keeps; the builder makes the new one,
        // then Awake and OnEnable, then sceneLoaded.
        private static void LoadSceneNow(string name)
        {
            SceneEntry entry = scenes[name];
            script_depth++;
            foreach (GameObject go in live_objects.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parent_transform == null && !go.dont_destroy_on_load) DestroyNow(go);
            }
            ProcessDestroys();
            next_scene_handle++;
            Scene scene = new Scene { handle = next_scene_handle, scene_name = name, build_index = entry.build_index };
            SceneManager.active_scene = scene;
            build_depth++;
            try
            {
                entry.build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                build_depth--;
            }
            if (build_depth == 0) AwakeDeferred();
            SceneManager.SendSceneLoaded(scene);
            script_depth--;
        }
    }
}
