// Stand-ins for UnityEngine's Camera, Ray, RaycastHit, Physics and Collider. The camera looks
// straight down on the board: a screen point (x, y) is the world point (x, z), and its ray points
// down. A collider is a box of `size` about its object, scaled by the object's localScale.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 _kOrigin, Vector3 _kDirection)
        {
            origin = _kOrigin;
            direction = _kDirection;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
    }

    public class Camera : Behaviour
    {
        public bool isOrthoGraphic;
        public float aspect = 1f;

        /// The first active camera of the scene.
        public static Camera main
        {
            get
            {
                foreach (GameObject kObject in Engine.Objects)
                {
                    Camera kCamera = kObject.GetComponent<Camera>();
                    if (null != kCamera && kObject.activeInHierarchy)
                    {
                        return kCamera;
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 _kPoint)
        {
            return new Ray(new Vector3(_kPoint.x, transform.position.y, _kPoint.y), Vector3.down);
        }
    }

    public static class Physics
    {
        /// The nearest active collider that the ray crosses.
        public static bool Raycast(Ray _kRay, out RaycastHit _kHit)
        {
            _kHit = new RaycastHit();
            float fBest = float.MaxValue;
            foreach (GameObject kObject in Engine.Objects)
            {
                Collider kCollider = kObject.GetComponent<Collider>();
                float fDistance;
                if (null != kCollider && kObject.activeInHierarchy && Cross(_kRay, kCollider, out fDistance) && fDistance < fBest)
                {
                    fBest = fDistance;
                    _kHit.collider = kCollider;
                }
            }
            return null != _kHit.collider;
        }

        /// Slab test of the ray against the collider's box.
        static bool Cross(Ray _kRay, Collider _kCollider, out float _fDistance)
        {
            Vector3 kCenter = _kCollider.transform.position;
            Vector3 kScale = _kCollider.transform.localScale;
            float[] fOrigin = { _kRay.origin.x, _kRay.origin.y, _kRay.origin.z };
            float[] fDirection = { _kRay.direction.x, _kRay.direction.y, _kRay.direction.z };
            float[] fCenter = { kCenter.x, kCenter.y, kCenter.z };
            float[] fHalf = { Math.Abs(_kCollider.size.x * kScale.x) / 2, Math.Abs(_kCollider.size.y * kScale.y) / 2, Math.Abs(_kCollider.size.z * kScale.z) / 2 };
            float fNear = 0, fFar = float.MaxValue;
            for (int i = 0; i < 3; ++i)
            {
                float fMin = fCenter[i] - fHalf[i], fMax = fCenter[i] + fHalf[i];
                if (0 == fDirection[i])
                {
                    if (fOrigin[i] < fMin || fOrigin[i] > fMax)
                    {
                        _fDistance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (fMin - fOrigin[i]) / fDirection[i], t2 = (fMax - fOrigin[i]) / fDirection[i];
                fNear = Math.Max(fNear, Math.Min(t1, t2));
                fFar = Math.Min(fFar, Math.Max(t1, t2));
            }
            _fDistance = fNear;
            return fNear <= fFar;
        }
    }
}
