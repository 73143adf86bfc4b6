// Stand-in for UnityEngine.GameObject: components, active state, and Find by path over the
// objects of the running scene (prefabs and inactive objects are not found).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_lComponents = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bPrefab;
        internal bool m_bKept;
        Transform m_kTransform;

        public GameObject(string _sName)
        {
            name = _sName;
            m_bPrefab = Engine.s_bBuildingPrefab;
            m_kTransform = new Transform();
            Attach(m_kTransform);
            if (!m_bPrefab)
            {
                Engine.s_lObjects.Add(this);
            }
        }

        public Transform transform
        {
            get { return m_kTransform; }
        }

        public bool activeSelf
        {
            get { return m_bActive; }
        }

        public bool activeInHierarchy
        {
            get { return m_bActive && (null == transform.parent || transform.parent.gameObject.activeInHierarchy); }
        }

        /// Scripts that become active for the first time are woken (Awake).
        public void SetActive(bool _bActive)
        {
            m_bActive = _bActive;
            if (activeInHierarchy)
            {
                Engine.Wake(this);
            }
        }

        internal void Attach(Component _kComponent)
        {
            _kComponent.m_kGameObject = this;
            m_lComponents.Add(_kComponent);
            Engine.Added(_kComponent);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T kComponent = new T();
            Attach(kComponent);
            return kComponent;
        }

        /// The first component that is a T, subclasses included.
        public T GetComponent<T>() where T : Component
        {
            foreach (Component kComponent in m_lComponents)
            {
                if (kComponent is T && !kComponent.m_bDestroyed)
                {
                    return (T)kComponent;
                }
            }
            return null;
        }

        /// "A/B/C" matches an object C whose parent is B whose parent is A, wherever A stands;
        /// a leading "/" asks for A to be a root. Only active objects are found.
        public static GameObject Find(string _sPath)
        {
            bool bRoot = _sPath.StartsWith("/");
            string[] sNames = _sPath.TrimStart('/').Split('/');
            foreach (GameObject kObject in Engine.s_lObjects)
            {
                if (kObject.m_bDestroyed || !kObject.activeInHierarchy)
                {
                    continue;
                }
                Transform kTransform = kObject.transform;
                int i = sNames.Length - 1;
                while (i >= 0 && null != kTransform && kTransform.gameObject.name == sNames[i])
                {
                    kTransform = kTransform.parent;
                    --i;
                }
                if (i < 0 && (!bRoot || null == kTransform))
                {
                    return kObject;
                }
            }
            return null;
        }
    }
}
