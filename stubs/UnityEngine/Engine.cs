// Host side of the Unity engine stand-in: object registry, message order, coroutines, scene builders and the frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Idle, Physics, Start, Update, Coroutines, LateUpdate, EndOfFrame }

        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnDestroy, OnTriggerEnter, OnTriggerExit, OnApplicationPause;
        }

        sealed class SceneRecord
        {
            public string name;
            public bool loaded;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<string> s_PendingLoads = new List<string>();
        static readonly List<SceneRecord> s_Scenes = new List<SceneRecord> { null };
        static readonly List<Exception> s_Exceptions = new List<Exception>();

        static int s_BuildDepth;
        static int s_PrefabDepth;
        static Scene s_BuildScene;
        static Scene s_ActiveScene;
        internal static Phase s_Phase = Phase.Idle;

        /// <summary>
        /// Exceptions thrown by scripts; like Unity, the engine logs them and goes on.
        /// </summary>
        public static IReadOnlyList<Exception> Exceptions
        {
            get { return s_Exceptions; }
        }

        #region Host API

        /// <summary>
        /// Registers what a scene file would hold: the builder runs when the scene of that name loads.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Builders[name] = build;
        }

        /// <summary>
        /// Builds the first scene; it stays loaded and holds objects made at runtime without a parent.
        /// </summary>
        public static void Boot(string name, Action build)
        {
            s_ActiveScene = NewScene(name);
            BuildScene(s_ActiveScene, build);
        }

        /// <summary>
        /// Objects made inside this scope are prefabs: templates that live in no scene and get no messages.
        /// </summary>
        public static IDisposable BuildPrefabs()
        {
            s_PrefabDepth++;
            return new Scope(() => s_PrefabDepth--);
        }

        sealed class Scope : IDisposable
        {
            readonly Action m_OnDispose;
            public Scope(Action onDispose) { m_OnDispose = onDispose; }
            public void Dispose() { m_OnDispose(); }
        }

        /// <summary>
        /// One frame of dt seconds, in Unity's order. Scenes requested by LoadScene load at the start of the next
        /// frame, so their objects have started before that frame is shown.
        /// </summary>
        public static void Step(float dt)
        {
            FlushDestroys();
            Time.Advance(dt);
            ProcessPendingLoads();
            s_Phase = Phase.Physics;
            // Physics steps once per frame with this frame's time, rather than on Unity's fixed
            // timestep that may run several times or not at all in a frame.
            Physics.Step();
            s_Phase = Phase.Start;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.IsAlive && !mb.m_Started && mb.m_OnEnableCalled)
                {
                    mb.m_Started = true;
                    Send(mb, Table(mb).Start);
                }
            }
            s_Phase = Phase.Update;
            SendToStarted(m => m.Update);
            FlushDestroys();
            s_Phase = Phase.Coroutines;
            RunCoroutines(false);
            FlushDestroys();
            DG.Tweening.DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
            s_Phase = Phase.LateUpdate;
            SendToStarted(m => m.LateUpdate);
            FlushDestroys();
            s_Phase = Phase.EndOfFrame;
            RunCoroutines(true);
            Input.EndFrame();
            FlushDestroys();
            s_Behaviours.RemoveAll(b => !b.IsAlive);
            s_Objects.RemoveAll(g => !g.IsAlive);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Phase = Phase.Idle;
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false).
        /// </summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.IsAlive && mb.m_Awoken && mb.gameObject.activeInHierarchy)
                    Send(mb, Table(mb).OnApplicationPause, paused);
            }
        }

        /// <summary>
        /// Destroys every object and clears all engine state, so one process can start the game again.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.IsAlive && go.transform.parent == null)
                    DestroyNow(go);
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Pending.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_Builders.Clear();
            s_PendingLoads.Clear();
            s_Scenes.RemoveRange(1, s_Scenes.Count - 1);
            s_Exceptions.Clear();
            s_BuildDepth = 0;
            s_PrefabDepth = 0;
            s_BuildScene = default(Scene);
            s_ActiveScene = default(Scene);
            s_Phase = Phase.Idle;
            Time.Reset();
            Input.EndFrame();
            Physics.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Social.Reset();
            DG.Tweening.DOTween.KillAll();
        }

        #endregion

        #region Registry

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.IsAlive)
                    yield return go;
            }
        }

        internal static void RegisterGameObject(GameObject go)
        {
            if (s_PrefabDepth > 0)
            {
                go.m_IsPrefab = true;
                return;
            }
            go.m_Scene = s_BuildDepth > 0 ? s_BuildScene : s_ActiveScene;
            s_Objects.Add(go);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c.gameObject.m_IsPrefab)
                return;
            Register(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.m_Pending)
                RefreshBehaviour(mb);
        }

        internal static void Register(Component c)
        {
            if (c is Collider col)
                Physics.Register(col);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            s_Behaviours.Add(mb);
            if (s_BuildDepth > 0)
            {
                mb.m_Pending = true;
                s_Pending.Add(mb);
            }
        }

        internal static bool Building
        {
            get { return s_BuildDepth > 0; }
        }

        #endregion

        #region Lifecycle

        internal static void RefreshHierarchy(GameObject go)
        {
            if (go.m_IsPrefab || !go.IsAlive)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                    RefreshBehaviour(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                RefreshHierarchy(child.gameObject);
        }

        /// <summary>
        /// Awake once the object is first active, then OnEnable or OnDisable as enabled-and-active changes.
        /// </summary>
        internal static void RefreshBehaviour(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Pending || !mb.IsAlive || mb.m_GameObject.m_IsPrefab)
                return;
            bool goActive = mb.gameObject.activeInHierarchy;
            if (goActive && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, Table(mb).Awake);
                if (!mb.IsAlive)
                    return;
                goActive = mb.gameObject.activeInHierarchy;
            }
            bool want = goActive && mb.m_Enabled && mb.m_Awoken;
            if (want && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, Table(mb).OnEnable);
            }
            else if (!want && mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                if (!goActive)
                    StopAllCoroutines(mb);
                Send(mb, Table(mb).OnDisable);
            }
        }

        static void SendToStarted(Func<Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && mb.m_OnEnableCalled && mb.IsAlive)
                {
                    MethodInfo m = pick(Table(mb));
                    if (m != null)
                        Send(mb, m);
                }
            }
        }

        internal static void SendTrigger(GameObject go, Collider other, bool enter)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken && mb.IsAlive)
                    Send(mb, enter ? Table(mb).OnTriggerEnter : Table(mb).OnTriggerExit, other);
            }
        }

        static Messages Table(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            Messages m;
            if (!s_Messages.TryGetValue(type, out m))
            {
                // Only these messages are looked up, so others that Unity sends, such as
                // FixedUpdate, OnApplicationQuit, OnApplicationFocus, OnTriggerStay and the
                // collision messages, never reach scripts.
                m = new Messages
                {
                    Awake = Find(type, "Awake", 0),
                    OnEnable = Find(type, "OnEnable", 0),
                    OnDisable = Find(type, "OnDisable", 0),
                    Start = Find(type, "Start", 0),
                    Update = Find(type, "Update", 0),
                    LateUpdate = Find(type, "LateUpdate", 0),
                    OnDestroy = Find(type, "OnDestroy", 0),
                    OnTriggerEnter = Find(type, "OnTriggerEnter", 1),
                    OnTriggerExit = Find(type, "OnTriggerExit", 1),
                    OnApplicationPause = Find(type, "OnApplicationPause", 1)
                };
                s_Messages[type] = m;
            }
            return m;
        }

        /// <summary>
        /// A message is found by name at any access level; the most derived declaration wins.
        /// </summary>
        static MethodInfo Find(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                        return m;
                }
            }
            return null;
        }

        static void Send(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(mb, args.Length == 0 ? null : args);
                // Any message that returns an IEnumerator starts it as a coroutine here; Unity
                // allows this for Start but not for Awake, Update or LateUpdate.
                if (result is IEnumerator routine)
                    StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
        }

        internal static void Report(Exception e)
        {
            s_Exceptions.Add(e);
            Debug.LogException(e);
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj, float t)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.NegativeInfinity));
        }

        static void FlushDestroys()
        {
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                if (s_DestroyQueue[i].Value <= Time.time)
                {
                    Object obj = s_DestroyQueue[i].Key;
                    s_DestroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
        }

        /// <summary>
        /// OnDisable then OnDestroy for every script below, then the objects count as null.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || !obj.IsAlive)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                CollectTree(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components.ToArray())
                        DisableForDestroy(c);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components.ToArray())
                        FinishDestroy(c);
                    g.m_Destroyed = true;
                }
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                // Unity refuses to remove a component that another component on the same object
                // requires through RequireComponent; no such check is made here, so the component
                // is destroyed anyway.
                DisableForDestroy(comp);
                FinishDestroy(comp);
                comp.gameObject.m_Components.Remove(comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_Children)
                CollectTree(child.gameObject, all);
        }

        static void DisableForDestroy(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Send(mb, Table(mb).OnDisable);
            }
        }

        static void FinishDestroy(Component c)
        {
            if (!c.IsAlive)
                return;
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                if (mb.m_Awoken)
                    Send(mb, Table(mb).OnDestroy);
            }
            c.m_Destroyed = true;
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == owner && c == routine)
                    c.m_Done = true;
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == owner)
                    c.m_Done = true;
            }
        }

        /// <summary>
        /// Runs the routine to its next yield; a yielded IEnumerator runs nested until it ends.
        /// </summary>
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    c.m_Done = true;
                    Report(e);
                    return;
                }
                if (c.m_Done)
                    return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                        c.m_Done = true;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = yielded;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitPhase = s_Phase;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                c.m_WaitUntil = seconds != null ? Time.time + seconds.m_Seconds : 0f;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                    continue;
                if (!c.m_Owner.IsAlive)
                {
                    c.m_Done = true;
                    continue;
                }
                if ((c.m_Wait is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (CanResume(c))
                    Advance(c);
            }
        }

        static bool CanResume(Coroutine c)
        {
            bool laterFrame = c.m_WaitFrame < Time.frameCount;
            if (c.m_Wait is WaitForEndOfFrame)
                return laterFrame || c.m_WaitPhase < Phase.EndOfFrame;
            if (c.m_Wait is WaitForSeconds)
                return laterFrame && Time.time >= c.m_WaitUntil;
            if (c.m_Wait is Coroutine child)
                return child.m_Done;
            return laterFrame;
        }

        #endregion

        #region Scenes

        static Scene NewScene(string name)
        {
            s_Scenes.Add(new SceneRecord { name = name, loaded = true });
            return new Scene(s_Scenes.Count - 1);
        }

        internal static string SceneName(int handle)
        {
            return handle > 0 && handle < s_Scenes.Count ? s_Scenes[handle].name : null;
        }

        internal static List<Scene> LoadedScenes()
        {
            List<Scene> list = new List<Scene>();
            for (int i = 1; i < s_Scenes.Count; i++)
            {
                if (s_Scenes[i].loaded)
                    list.Add(new Scene(i));
            }
            return list;
        }

        internal static void RequestLoad(string name)
        {
            s_PendingLoads.Add(name);
        }

        /// <summary>
        /// Loads requested before this frame run now; loads requested by those scenes wait for the next frame.
        /// </summary>
        static void ProcessPendingLoads()
        {
            string[] loads = s_PendingLoads.ToArray();
            s_PendingLoads.Clear();
            foreach (string name in loads)
            {
                Action build;
                if (!s_Builders.TryGetValue(name, out build))
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                    continue;
                }
                BuildScene(NewScene(name), build);
            }
        }

        static void BuildScene(Scene scene, Action build)
        {
            Scene previous = s_BuildScene;
            s_BuildDepth++;
            s_BuildScene = scene;
            try
            {
                build();
            }
            finally
            {
                s_BuildScene = previous;
                s_BuildDepth--;
            }
            if (s_BuildDepth > 0)
                return;
            MonoBehaviour[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (MonoBehaviour mb in pending)
                mb.m_Pending = false;
            foreach (MonoBehaviour mb in pending)
                RefreshBehaviour(mb);
        }

        internal static bool UnloadByName(string name)
        {
            foreach (Scene s in LoadedScenes())
            {
                if (s.name == name)
                {
                    Unload(s);
                    return true;
                }
            }
            return false;
        }

        static void Unload(Scene scene)
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.IsAlive && go.transform.parent == null && go.m_Scene == scene)
                    DestroyNow(go);
            }
            s_Scenes[scene.handle].loaded = false;
        }

        #endregion
    }
}
