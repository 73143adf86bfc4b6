// Stand-in for UnityEngine.Matrix4x4: row-major mRC fields, the products and inverse that
// SkinnedMeshCombiner and the stand-in Transform and Mesh use.
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        /// <summary>
        /// Indices are not range-checked. Any row*4+column outside 0 to 14 reads or writes m33: row
        /// 5, column 0 gives 20. A bad column whose sum stays in range lands on another row's
        /// field: row 0, column 4 gives 4, which is m10. Unity throws IndexOutOfRangeException for
        /// both.
        /// </summary>
        public float this[int _iRow, int _iColumn]
        {
            get
            {
                switch (_iRow * 4 + _iColumn)
                {
                    case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
                    case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
                    case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
                    case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
                }
            }
            set
            {
                switch (_iRow * 4 + _iColumn)
                {
                    case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
                    case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
                    case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
                    case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; default: m33 = value; break;
                }
            }
        }

        public static Matrix4x4 identity
        {
            get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1; return m; }
        }

        public static Matrix4x4 TRS(Vector3 _kPos, Quaternion q, Vector3 s)
        {
            Matrix4x4 m = identity;
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            m.m00 = (1 - 2 * (yy + zz)) * s.x; m.m01 = 2 * (xy - wz) * s.y; m.m02 = 2 * (xz + wy) * s.z;
            m.m10 = 2 * (xy + wz) * s.x; m.m11 = (1 - 2 * (xx + zz)) * s.y; m.m12 = 2 * (yz - wx) * s.z;
            m.m20 = 2 * (xz - wy) * s.x; m.m21 = 2 * (yz + wx) * s.y; m.m22 = (1 - 2 * (xx + yy)) * s.z;
            m.m03 = _kPos.x; m.m13 = _kPos.y; m.m23 = _kPos.z;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; ++r)
                for (int c = 0; c < 4; ++c)
                {
                    float f = 0;
                    for (int k = 0; k < 4; ++k) f += a[r, k] * b[k, c];
                    m[r, c] = f;
                }
            return m;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        /// Gauss-Jordan elimination with partial pivoting; a singular matrix gives zero.
        public Matrix4x4 inverse
        {
            get
            {
                Matrix4x4 a = this;
                Matrix4x4 inv = identity;
                for (int c = 0; c < 4; ++c)
                {
                    int iPivot = c;
                    for (int r = c + 1; r < 4; ++r)
                        if (Math.Abs(a[r, c]) > Math.Abs(a[iPivot, c])) iPivot = r;
                    if (Math.Abs(a[iPivot, c]) < 1e-12f) return new Matrix4x4();
                    for (int k = 0; k < 4; ++k)
                    {
                        float t = a[c, k]; a[c, k] = a[iPivot, k]; a[iPivot, k] = t;
                        t = inv[c, k]; inv[c, k] = inv[iPivot, k]; inv[iPivot, k] = t;
                    }
                    float fScale = 1f / a[c, c];
                    for (int k = 0; k < 4; ++k) { a[c, k] *= fScale; inv[c, k] *= fScale; }
                    for (int r = 0; r < 4; ++r)
                    {
                        if (r == c) continue;
                        float f = a[r, c];
                        for (int k = 0; k < 4; ++k) { a[r, k] -= f * a[c, k]; inv[r, k] -= f * inv[c, k]; }
                    }
                }
                return inv;
            }
        }
    }
}
