// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour. The stand-in engine
// (Engine.cs) calls a MonoBehaviour's Awake, Start, Update, OnGUI and OnApplicationPause.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_kGameObject;

        public GameObject gameObject
        {
            get { return m_kGameObject; }
        }

        public Transform transform
        {
            get { return m_kGameObject.transform; }
        }

        public Renderer renderer
        {
            get { return m_kGameObject.GetComponent<Renderer>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_kGameObject.GetComponent<T>();
        }

        /// The T components of this object and its active descendants.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> lFound = new List<T>();
            Collect(transform, lFound);
            return lFound.ToArray();
        }

        static void Collect<T>(Transform _kTransform, List<T> _lFound) where T : Component
        {
            if (!_kTransform.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component kComponent in _kTransform.gameObject.m_lComponents)
            {
                if (kComponent is T && !kComponent.m_bDestroyed)
                {
                    _lFound.Add((T)kComponent);
                }
            }
            foreach (Transform kChild in _kTransform.m_lChildren)
            {
                Collect(kChild, _lFound);
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it never calls OnEnable or OnDisable as Unity does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken;
        internal bool m_bStarted;
    }
}
