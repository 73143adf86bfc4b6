// Stand-in for the Unity player itself: what Unity does for the scripts and no more. It keeps
// the objects of the running scene, loads scenes that a host registers by name, and runs frames:
// Start once before a script's first Update, Update, OnGUI, then the end of the frame (Destroy,
// LoadLevel). A host (example/) registers the scenes and prefabs and passes input on.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// Time.deltaTime: one fixed step a frame.
        public const float FrameTime = 0.02f;

        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        internal static List<GameObject> s_lObjects = new List<GameObject>();
        internal static List<MonoBehaviour> s_lScripts = new List<MonoBehaviour>();
        internal static List<Object> s_lDestroy = new List<Object>();
        internal static bool s_bBuildingPrefab;
        internal static string s_sLevel = string.Empty;
        internal static string s_sNextLevel;
        internal static bool s_bQuit;
        static int s_iDeferWake;
        static List<MonoBehaviour> s_lToWake = new List<MonoBehaviour>();
        static Dictionary<string, MethodInfo> s_kMethods = new Dictionary<string, MethodInfo>();

        /// True once Application.Quit has been called.
        public static bool Quitting
        {
            get { return s_bQuit; }
        }

        /// A new player: no objects, no prefabs, no scenes, time 0 and the generator reseeded.
        public static void Reset()
        {
            s_lObjects.Clear();
            s_lScripts.Clear();
            s_lDestroy.Clear();
            s_lToWake.Clear();
            s_iDeferWake = 0;
            s_sLevel = string.Empty;
            s_sNextLevel = null;
            s_bQuit = false;
            Scenes.Clear();
            Resources.s_kPrefabs.Clear();
            Time.Reset();
            // Unity seeds its generator differently at each start. Here every Reset seeds it with
            // 1, so runs repeat exactly.
            Random.InitState(1);
        }

        /// Loads the first scene at once, as the player does at start.
        public static void Start(string _sScene)
        {
            s_sNextLevel = _sScene;
            LoadPendingLevel();
        }

        /// <summary>
        /// Unity also calls LateUpdate after every Update and FixedUpdate on its own step. Neither
        /// is ever called here.
        /// </summary>
        public static void Frame()
        {
            Time.Advance();
            GUI.Drawn.Clear();
            List<MonoBehaviour> lScripts = new List<MonoBehaviour>(s_lScripts);
            foreach (MonoBehaviour kScript in lScripts)
            {
                if (Runs(kScript) && !kScript.m_bStarted)
                {
                    kScript.m_bStarted = true;
                    Call(kScript, "Start");
                }
            }
            foreach (MonoBehaviour kScript in lScripts)
            {
                if (Runs(kScript) && kScript.m_bStarted)
                {
                    Call(kScript, "Update");
                }
            }
            foreach (MonoBehaviour kScript in lScripts)
            {
                if (Runs(kScript) && kScript.m_bStarted)
                {
                    // Unity calls OnGUI several times a frame, once per GUI event such as layout
                    // and repaint. Here it runs once.
                    Call(kScript, "OnGUI");
                }
            }
            Input.EndFrame();
            DestroyPending();
            LoadPendingLevel();
        }

        /// OnApplicationPause on every running script, with the state where it takes one.
        public static void Pause(bool _bPaused)
        {
            foreach (MonoBehaviour kScript in new List<MonoBehaviour>(s_lScripts))
            {
                if (Runs(kScript))
                {
                    Call(kScript, "OnApplicationPause", _bPaused);
                }
            }
        }

        /// The objects of the running scene, in the order they were made.
        public static IEnumerable<GameObject> Objects
        {
            get { return s_lObjects.FindAll(o => !o.m_bDestroyed); }
        }

        static bool Runs(MonoBehaviour _kScript)
        {
            return !_kScript.m_bDestroyed && _kScript.m_bAwoken && _kScript.enabled && _kScript.gameObject.activeInHierarchy;
        }

        /// The method of that name on the script's own class first, private ones included.
        static void Call(MonoBehaviour _kScript, string _sName, params object[] _kArgs)
        {
            string sKey = _kScript.GetType().FullName + "." + _sName;
            MethodInfo kMethod;
            if (!s_kMethods.TryGetValue(sKey, out kMethod))
            {
                for (Type kType = _kScript.GetType(); null == kMethod && typeof(MonoBehaviour) != kType; kType = kType.BaseType)
                {
                    foreach (MethodInfo kFound in kType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (kFound.Name == _sName && kFound.GetParameters().Length <= _kArgs.Length)
                        {
                            kMethod = kFound;
                            break;
                        }
                    }
                }
                s_kMethods[sKey] = kMethod;
            }
            if (null == kMethod)
            {
                return;
            }
            object[] kPass = new object[kMethod.GetParameters().Length];
            Array.Copy(_kArgs, kPass, kPass.Length);
            try
            {
                kMethod.Invoke(_kScript, kPass);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown by a script and goes on to the next script. Here
                // it is rethrown with its original stack, ending the frame or scene build at that
                // point.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Added(Component _kComponent)
        {
            MonoBehaviour kScript = _kComponent as MonoBehaviour;
            if (null == kScript || _kComponent.gameObject.m_bPrefab)
            {
                return;
            }
            s_lScripts.Add(kScript);
            if (kScript.gameObject.activeInHierarchy)
            {
                WakeScript(kScript);
            }
        }

        internal static void Wake(GameObject _kObject)
        {
            if (_kObject.m_bPrefab)
            {
                return;
            }
            foreach (Component kComponent in _kObject.m_lComponents.ToArray())
            {
                if (kComponent is MonoBehaviour)
                {
                    WakeScript((MonoBehaviour)kComponent);
                }
            }
            foreach (Transform kChild in _kObject.transform.m_lChildren.ToArray())
            {
                if (kChild.gameObject.m_bActive)
                {
                    Wake(kChild.gameObject);
                }
            }
        }

        static void WakeScript(MonoBehaviour _kScript)
        {
            if (_kScript.m_bAwoken || _kScript.m_bDestroyed)
            {
                return;
            }
            if (0 < s_iDeferWake)
            {
                if (!s_lToWake.Contains(_kScript))
                {
                    s_lToWake.Add(_kScript);
                }
                return;
            }
            _kScript.m_bAwoken = true;
            Call(_kScript, "Awake");
        }

        /// Scripts made between Begin and End wake only at End, once everything they may look up exists.
        internal static void BeginDeferWake()
        {
            ++s_iDeferWake;
        }

        internal static void EndDeferWake()
        {
            if (0 < --s_iDeferWake)
            {
                return;
            }
            List<MonoBehaviour> lToWake = new List<MonoBehaviour>(s_lToWake);
            s_lToWake.Clear();
            foreach (MonoBehaviour kScript in lToWake)
            {
                if (kScript.gameObject.activeInHierarchy)
                {
                    WakeScript(kScript);
                }
            }
        }

        static void DestroyPending()
        {
            List<Object> lDestroy = new List<Object>(s_lDestroy);
            s_lDestroy.Clear();
            foreach (Object kObject in lDestroy)
            {
                if (kObject is GameObject)
                {
                    DestroyTree((GameObject)kObject);
                    ((GameObject)kObject).transform.parent = null;
                }
                else
                {
                    Component kComponent = (Component)kObject;
                    kComponent.m_bDestroyed = true;
                    kComponent.gameObject.m_lComponents.Remove(kComponent);
                    s_lScripts.Remove(kComponent as MonoBehaviour);
                }
            }
        }

        static void DestroyTree(GameObject _kObject)
        {
            // Unity calls OnDisable and OnDestroy on scripts being destroyed. Here they are only
            // marked and removed from the lists.
            _kObject.m_bDestroyed = true;
            s_lObjects.Remove(_kObject);
            foreach (Component kComponent in _kObject.m_lComponents)
            {
                kComponent.m_bDestroyed = true;
                if (kComponent is MonoBehaviour)
                {
                    s_lScripts.Remove((MonoBehaviour)kComponent);
                }
            }
            foreach (Transform kChild in _kObject.transform.m_lChildren)
            {
                DestroyTree(kChild.gameObject);
            }
        }

        /// Every object not kept is destroyed, the scene of that name is built, and its scripts wake.
        static void LoadPendingLevel()
        {
            if (null == s_sNextLevel)
            {
                return;
            }
            string sLevel = s_sNextLevel;
            s_sNextLevel = null;
            foreach (GameObject kObject in s_lObjects.ToArray())
            {
                if (null == kObject.transform.parent && !kObject.m_bKept && !kObject.m_bDestroyed)
                {
                    DestroyTree(kObject);
                }
            }
            s_sLevel = sLevel;
            Action kBuild;
            if (!Scenes.TryGetValue(sLevel, out kBuild))
            {
                Debug.Log("Scene not found: " + sLevel);
                return;
            }
            BeginDeferWake();
            kBuild();
            EndDeferWake();
        }
    }
}
