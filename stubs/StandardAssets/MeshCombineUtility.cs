// Replacement for the Standard Assets MeshCombineUtility, written from its callers.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    // One mesh of all the instances: vertices and normals transformed by each instance's matrix, uv copied,
    // each instance's sub-mesh triangles re-indexed by its vertex offset. Strips are not generated (plain triangles).
    public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
    {
        var vertices = new List<Vector3>();
        var normals = new List<Vector3>();
        var uv = new List<Vector2>();
        var triangles = new List<int>();
        foreach (MeshInstance combine in combines)
        {
            if (combine.mesh == null) continue;
            Vector3[] meshVertices = combine.mesh.vertices;
            Vector3[] meshNormals = combine.mesh.normals;
            Vector2[] meshUv = combine.mesh.uv;
            int offset = vertices.Count;
            for (int i = 0; i < meshVertices.Length; i++)
            {
                vertices.Add(combine.transform.MultiplyPoint(meshVertices[i]));
                normals.Add(meshNormals != null && i < meshNormals.Length ? combine.transform.MultiplyVector(meshNormals[i]).normalized : Vector3.zero);
                uv.Add(meshUv != null && i < meshUv.Length ? meshUv[i] : Vector2.zero);
            }
            if (combine.subMeshIndex < 0 || combine.subMeshIndex >= combine.mesh.subMeshCount) continue;
            foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex))
                triangles.Add(index + offset);
        }
        Mesh mesh = new Mesh();
        mesh.name = "Combined Mesh";
        mesh.vertices = vertices.ToArray();
        mesh.normals = normals.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        return mesh;
    }
}
