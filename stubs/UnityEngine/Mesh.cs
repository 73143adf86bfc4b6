// Stand-ins for UnityEngine's Mesh, BoneWeight and CombineInstance: one submesh of vertices, uvs
// and triangles, with the bone data that SkinnedMeshCombiner sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Matrix4x4[] bindposes = new Matrix4x4[0];

        public int subMeshCount
        {
            get { return 1; }
        }

        public int vertexCount
        {
            get { return vertices.Length; }
        }

        /// Joins the meshes into this one: each one's vertices moved by its matrix (when
        /// _bUseMatrices), its uvs, and its triangles shifted past the vertices before it.
        public void CombineMeshes(CombineInstance[] _kCombine, bool _bMergeSubMeshes, bool _bUseMatrices)
        {
            List<Vector3> lVertices = new List<Vector3>();
            List<Vector2> lUVs = new List<Vector2>();
            List<int> lTriangles = new List<int>();
            foreach (CombineInstance kInstance in _kCombine)
            {
                int iBase = lVertices.Count;
                foreach (Vector3 kVertex in kInstance.mesh.vertices)
                {
                    lVertices.Add(_bUseMatrices ? kInstance.transform.MultiplyPoint3x4(kVertex) : kVertex);
                }
                lUVs.AddRange(kInstance.mesh.uv);
                foreach (int iIndex in kInstance.mesh.triangles)
                {
                    lTriangles.Add(iBase + iIndex);
                }
            }
            vertices = lVertices.ToArray();
            uv = lUVs.ToArray();
            triangles = lTriangles.ToArray();
        }

        /// Bounds are not kept: nothing here reads them.
        public void RecalculateBounds()
        {
        }
    }
}
