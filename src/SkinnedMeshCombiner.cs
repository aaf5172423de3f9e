using UnityEngine;
using System.Collections.Generic;
public class SkinnedMeshCombiner : MonoBehaviour {
	void Start () {
		// Fetch all skinned mesh renderers
		SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		// Keep a list of all the bones in the skinned mesh renderers (this is
		// the new skeleton for the combined mesh).
		List<Transform> bones = new List<Transform>();
		// Keep a list of all the bone weights to copy.
		List<BoneWeight> boneWeights = new List<BoneWeight>();
		// Keep a list of all mesh instances for call to mesh.CombineMeshes.
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		// Keep a list of all original textures (used to build the atlas).
		List<Texture2D> oldTextures = new List<Texture2D>();
		// Count the submeshes, for texture atlas UV reconstruction.
		int totalSubmeshes = 0;
		foreach(SkinnedMeshRenderer smr in skinnedMeshRenderers)
		{
			totalSubmeshes += smr.sharedMesh.subMeshCount;
		}
		// Indexed by renderer in the loop below, but sized by submesh count; each entry holds that
		// renderer's vertex count.
		int[] vertexOffsets = new int[totalSubmeshes];
		// Gather necessary data from each combined mesh.
		int boneOffset = 0;
		for(int i=0; i < skinnedMeshRenderers.Length; i++)
		{
			SkinnedMeshRenderer smr = skinnedMeshRenderers[i];
			// Offset bone indices from this mesh so that they'll be
			// correct for the new, combined bones array.
			BoneWeight[] meshBoneWeights = smr.sharedMesh.boneWeights;
			foreach (BoneWeight bw in meshBoneWeights)
			{
				BoneWeight bWeight = bw;
				// Bone indices are shifted by the number of bones already collected; for example,
				// index 2 of the second mesh becomes 2 + 30 when the first mesh had 30 bones.
				bWeight.boneIndex0 += boneOffset;
				bWeight.boneIndex1 += boneOffset;
				bWeight.boneIndex2 += boneOffset;
				bWeight.boneIndex3 += boneOffset;
				boneWeights.Add(bWeight);
			}
			boneOffset += smr.bones.Length;
			// Collect bones.
			foreach(Transform bone in smr.bones)
			{
				bones.Add(bone);
			}
			// Collect textures (no submesh support, sorry!)
			// A renderer with no main texture gets a blank white one, so the atlas rects stay in mesh order.
			oldTextures.Add(smr.GetComponent<Renderer>().material.mainTexture as Texture2D ?? Texture2D.whiteTexture);
			// Collect mesh instances while tracking vertex instance offsets.
			CombineInstance ci = new CombineInstance();
			ci.mesh = smr.sharedMesh;
			vertexOffsets[i]=ci.mesh.vertexCount;
			// Vertices are baked into this object's local space; the bind poses below are built to match that.
			ci.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
			combineInstances.Add(ci);
			// Don't need this mesh renderer any more.
			Destroy(smr.gameObject);
		}
		// Convert bind poses to list, as needed by new mesh.
		List<Matrix4x4> bindposes = new List<Matrix4x4>();
		for(int i=0; i < bones.Count; i++)
		{
			// Each bind pose maps the baked vertices from this object's local space into bone
			// space.
			bindposes.Add(
				bones[i].worldToLocalMatrix*transform.localToWorldMatrix);
		}
		// Create a new SkinnedMeshRenderer, which will be the combined one.
		SkinnedMeshRenderer r = gameObject.AddComponent<SkinnedMeshRenderer>();
		// Now, combine to a new mesh. Note that mergeSubMeshes = true
		// and useMatrices = true, this is the magic that allows the
		// merged skinned mesh to keep the original vertex positions.
		r.sharedMesh = new Mesh();
		// mergeSubMeshes true yields a single submesh, so one atlas material covers the whole
		// mesh.
		r.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);
		// Build texture atlas from saved textures, use uv mapping to
		// map each mesh's vertices to new UV atlas positions.
		Texture2D atlas = new Texture2D(128, 128);
		// PackTextures may grow the atlas beyond 128 with zero padding and returns rects
		// normalized to 0..1.
		Rect[] rects = atlas.PackTextures(oldTextures.ToArray(), 0);
		// UV recalculation.
		Vector2[] uvs = r.sharedMesh.uv;
		Vector2[] atlasUVs = new Vector2[uvs.Length];
		int atlasIndex = 0;
		int offsetChange = 0;
		for(int i=0; i < atlasUVs.Length; i++)
		{
			atlasUVs[i].x = Mathf.Lerp(rects[atlasIndex].xMin, rects[atlasIndex].xMax, uvs[i].x);
			atlasUVs[i].y = Mathf.Lerp(rects[atlasIndex].yMin, rects[atlasIndex].yMax, uvs[i].y);
			// After a mesh's last vertex the next rect is used; for example, with counts 100 and
			// 50, vertices 0 to 99 map to rect 0.
			if(i + 1 >= vertexOffsets[atlasIndex]+offsetChange)
			{
				offsetChange += vertexOffsets[atlasIndex];
				atlasIndex++;
			}
		}
		Material m = new Material(Shader.Find("Diffuse"));
		m.mainTexture = atlas;
		// Update mesh properties.
		r.sharedMesh.uv = atlasUVs;
		r.sharedMaterial = m;
		r.bones = bones.ToArray();
		r.sharedMesh.boneWeights = boneWeights.ToArray();
		r.sharedMesh.bindposes = bindposes.ToArray();
		r.sharedMesh.RecalculateBounds();
	}
}
