/*
 * On start, merges every child SkinnedMeshRenderer into one renderer on this object. It gathers
 * each child's bone weights (with bone indices shifted), bones, texture and mesh, then destroys
 * the child objects. The meshes are combined into a single submesh, and the textures are packed
 * into one atlas. UVs are remapped per source mesh, then the combined bones, weights and bind
 * poses are assigned with a Diffuse material.
 */
using UnityEngine;
using System.Collections.Generic;
//------------------------------------------------------------------------------
public class SkinnedMeshCombiner : MonoBehaviour
{
	private void Start()
	{
		
		SkinnedMeshRenderer[] allMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        List<Transform> allBone = new List<Transform>();
        List<BoneWeight> allWeights = new List<BoneWeight>();
        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Texture2D> textures = new List<Texture2D>();
		
        // The array is sized by the total submesh count, but it is indexed per renderer. Each mesh
        // has at least one submesh, so the size is never below the renderer count.
        int iSubMeshCount = 0;
        foreach (SkinnedMeshRenderer smr in allMeshRenderers)
        {
			iSubMeshCount += smr.sharedMesh.subMeshCount;
		}
		int[] iVertailIndex = new int[iSubMeshCount];
		// Despite its name, this holds the running count of bones already added, and it offsets
		// each renderer's bone indices. For example, if the first renderer has 20 bones, the
		// second renderer's bone index 3 becomes 23.
		int iVertailCount = 0;
        //获取模型的数据
        for (int i = 0; i < allMeshRenderers.Length; i++)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = allMeshRenderers[i];
            //取出骨骼数据
            BoneWeight[] bones = skinnedMeshRenderer.sharedMesh.boneWeights;
            foreach (BoneWeight bone in bones)
            {
                BoneWeight weight = bone;
                weight.boneIndex0 += iVertailCount;
                weight.boneIndex1 += iVertailCount;
                weight.boneIndex2 += iVertailCount;
                weight.boneIndex3 += iVertailCount;
                allWeights.Add(weight);
            }
            iVertailCount += skinnedMeshRenderer.bones.Length;
            //获取骨骼
            Transform[] oneMeshAllbone = skinnedMeshRenderer.bones;
            foreach (Transform tran in oneMeshAllbone)
            {
                allBone.Add(tran);
            }
            //获取材质球的纹理
            if (skinnedMeshRenderer.material.mainTexture != null)
            	textures.Add(skinnedMeshRenderer.renderer.material.mainTexture as Texture2D);
            else
            	textures.Add(new Texture2D(1, 1));
            //拿出一个网格 加入到这这个网格融合
            CombineInstance combineInstance = new CombineInstance();
            combineInstance.mesh = skinnedMeshRenderer.sharedMesh;
			// Per-renderer vertex counts, in combine order, tell the UV loop where each mesh's
			// vertices end.
			iVertailIndex[i] = combineInstance.mesh.vertexCount;
            combineInstance.transform = skinnedMeshRenderer.transform.localToWorldMatrix;
            combineInstances.Add(combineInstance);
            // Removing the child objects leaves only the combined renderer drawing the model.
            Destroy(skinnedMeshRenderer.gameObject);
        }
        //获取骨骼的绑定姿势
        List<Matrix4x4> allBindPose = new List<Matrix4x4>();
        for (int i = 0; i < allBone.Count; i++)
        {
            // Each bind pose is built from the bone's current world-to-local matrix, multiplied by
            // this object's world-to-local matrix.
            allBindPose.Add(allBone[i].worldToLocalMatrix * transform.worldToLocalMatrix);//加上物体的归0变换矩阵
        }
        //添加合并网格所需的组件
        SkinnedMeshRenderer newMeshRenderer = gameObject.AddComponent<SkinnedMeshRenderer>() as SkinnedMeshRenderer;
        //合并网格数据
        newMeshRenderer.sharedMesh = new Mesh();
        // Merging submeshes yields one submesh for the single atlas material, and useMatrices
        // bakes in each child's world transform. Vertices follow the order of combineInstances,
        // which the UV loop relies on.
        newMeshRenderer.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);
        //合并贴图
        Texture2D tex = new Texture2D(128, 128);
        // PackTextures returns one rect per texture, in input order, in 0–1 atlas coordinates. The
        // atlas may grow beyond its starting 128×128.
        Rect[] texturePosition = tex.PackTextures(textures.ToArray(), 0);
        ////更新UV
        Vector2[] newUV = newMeshRenderer.sharedMesh.uv;
        Vector2[] needUse = new Vector2[newUV.Length];
        int jj = 0, ii = 0;
        for (int i = 0; i < needUse.Length; i++)
        {
            // Lerp maps a source UV into its rect: with xMin 0.5 and xMax 1, u = 0.2 becomes 0.6.
            // Mathf.Lerp clamps its factor, so UVs outside 0–1 land on the rect edge.
            needUse[i].x = Mathf.Lerp(texturePosition[jj].xMin, texturePosition[jj].xMax, newUV[i].x); //将uv转换成新的uv
            needUse[i].y = Mathf.Lerp(texturePosition[jj].yMin, texturePosition[jj].yMax, newUV[i].y);
            // The loop moves to the next rect after the current renderer's last vertex. With
            // counts 100 and 50, vertices 0–99 use rect 0 and vertices 100–149 use rect 1. Rect jj
            // is renderer jj's, since a renderer with no texture adds a blank one.
            if (i + 1 >= (iVertailIndex[jj] + ii))
            {
            	ii += iVertailIndex[jj];
                jj++;
            }
        }
        //更换材质球纹理
        Material mterial = new Material(Shader.Find("Diffuse"));
        mterial.mainTexture = tex;
        newMeshRenderer.sharedMesh.uv = needUse;
        newMeshRenderer.sharedMaterial = mterial;
        //替换骨骼
        newMeshRenderer.bones = allBone.ToArray();
        //替换骨骼需要影响的点
        newMeshRenderer.sharedMesh.boneWeights = allWeights.ToArray();
        //骨骼变换目标为矩阵，用这个矩阵去乘以要影响的点的来达到每一帧都要融合（同步）
        newMeshRenderer.sharedMesh.bindposes = allBindPose.ToArray();
        //设置裁剪范围
        newMeshRenderer.sharedMesh.RecalculateBounds();
	}
}
//------------------------------------------------------------------------------
