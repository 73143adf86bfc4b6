// Stand-in for UnityEngine.Quaternion: rotations as the scripts and the stand-in Transform use them.
// Euler angles are in degrees and applied z, then x, then y.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
            return m.MultiplyPoint3x4(v);
        }

        static Quaternion Axis(float _fDegrees, float _x, float _y, float _z)
        {
            double dHalf = _fDegrees * Math.PI / 360.0;
            float s = (float)Math.Sin(dHalf);
            return new Quaternion(_x * s, _y * s, _z * s, (float)Math.Cos(dHalf));
        }

        public static Quaternion Euler(Vector3 _kEuler)
        {
            return Axis(_kEuler.y, 0, 1, 0) * Axis(_kEuler.x, 1, 0, 0) * Axis(_kEuler.z, 0, 0, 1);
        }

        public Vector3 eulerAngles
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, this, Vector3.one);
                double dX = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m.m12)));
                double dY, dZ;
                if (Math.Abs(Math.Cos(dX)) > 1e-6)
                {
                    dY = Math.Atan2(m.m02, m.m22);
                    dZ = Math.Atan2(m.m10, m.m11);
                }
                else
                {
                    dY = Math.Atan2(-m.m20, m.m00);
                    dZ = 0;
                }
                return new Vector3(Degrees(dX), Degrees(dY), Degrees(dZ));
            }
        }

        static float Degrees(double _dRadians)
        {
            double d = _dRadians * 180.0 / Math.PI;
            if (d < 0) d += 360.0;
            return (float)d;
        }
    }
}
