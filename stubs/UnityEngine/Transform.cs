// Stand-in for UnityEngine.Transform: the hierarchy, and a world position, rotation and scale
// (a parent's move does not carry its children: no script moves a parent).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> m_lChildren = new List<Transform>();
        Transform m_kParent;

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return m_kParent; }
            set
            {
                if (null != m_kParent)
                {
                    m_kParent.m_lChildren.Remove(this);
                }
                m_kParent = value;
                if (null != m_kParent)
                {
                    m_kParent.m_lChildren.Add(this);
                }
            }
        }

        public Transform root
        {
            get { return null == m_kParent ? this : m_kParent.root; }
        }

        public int childCount
        {
            get { return m_lChildren.Count; }
        }

        public Transform GetChild(int _iIndex)
        {
            return m_lChildren[_iIndex];
        }

        /// A direct child of that name, active or not.
        public Transform FindChild(string _sName)
        {
            return m_lChildren.Find(t => t.gameObject.name == _sName);
        }

        /// Moves along the object's own axes.
        public void Translate(Vector3 _kTranslation)
        {
            position = position + rotation * _kTranslation;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return Matrix4x4.TRS(position, rotation, localScale); }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }
    }
}
