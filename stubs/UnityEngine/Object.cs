// Stand-in for UnityEngine.Object: a destroyed object equals null and converts to false, as in
// Unity; Instantiate copies an object tree, Destroy takes effect at the end of the frame.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_bDestroyed;

        public string name { get; set; }

        static bool IsNull(Object _kObject)
        {
            return ReferenceEquals(_kObject, null) || _kObject.m_bDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object _kObject)
        {
            return !IsNull(_kObject);
        }

        /// Copies the object and its children with new components whose public fields are copied,
        /// names the copy "Name(Clone)", places it, and wakes its scripts once the whole copy exists.
        public static Object Instantiate(Object _kOriginal, Vector3 _kPosition, Quaternion _kRotation)
        {
            // Only a GameObject can be copied here. Passing a component or any other Object throws
            // InvalidCastException at this cast, whereas Unity copies a component together with
            // its GameObject and returns the copied component.
            GameObject kOriginal = (GameObject)_kOriginal;
            Engine.BeginDeferWake();
            GameObject kCopy = Clone(kOriginal, null, _kPosition - kOriginal.transform.position);
            kCopy.name = kOriginal.name + "(Clone)";
            kCopy.transform.rotation = _kRotation;
            Engine.EndDeferWake();
            return kCopy;
        }

        static GameObject Clone(GameObject _kSource, Transform _kParent, Vector3 _kOffset)
        {
            GameObject kCopy = new GameObject(_kSource.name);
            kCopy.m_bActive = _kSource.m_bActive;
            kCopy.transform.parent = _kParent;
            kCopy.transform.position = _kSource.transform.position + _kOffset;
            kCopy.transform.rotation = _kSource.transform.rotation;
            kCopy.transform.localScale = _kSource.transform.localScale;
            foreach (Component kComponent in _kSource.m_lComponents)
            {
                if (kComponent is Transform)
                {
                    continue;
                }
                Component kNew = (Component)Activator.CreateInstance(kComponent.GetType());
                foreach (FieldInfo kField in kComponent.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    kField.SetValue(kNew, kField.GetValue(kComponent));
                }
                kCopy.Attach(kNew);
            }
            foreach (Transform kChild in _kSource.transform.m_lChildren)
            {
                Clone(kChild.gameObject, kCopy.transform, _kOffset);
            }
            return kCopy;
        }

        public static void Destroy(Object _kObject)
        {
            if (!IsNull(_kObject))
            {
                Engine.s_lDestroy.Add(_kObject);
            }
        }

        /// Keeps a root across level loads; null is ignored.
        public static void DontDestroyOnLoad(Object _kObject)
        {
            if (IsNull(_kObject))
            {
                return;
            }
            GameObject kObject = _kObject as GameObject ?? ((Component)_kObject).gameObject;
            kObject.transform.root.gameObject.m_bKept = true;
        }

        /// <summary>
        /// Equality here is by reference only, so a destroyed object's Equals(null) is false even
        /// though == null is true. Unity's Equals compares the way == does and gives true.
        /// </summary>
        public override bool Equals(object _kOther)
        {
            return ReferenceEquals(this, _kOther);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }
    }
}
