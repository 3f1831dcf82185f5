// Stand-in for the Unity engine: Mesh (its vertices and sub-mesh count) and CombineInstance.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        private Vector3[] mesh_vertices = new Vector3[0];

        public int subMeshCount = 1;

        public Vector3[] vertices
        {
            get { return (Vector3[])mesh_vertices.Clone(); }
            set { mesh_vertices = (Vector3[])value.Clone(); }
        }

        internal int VertexCount { get { return mesh_vertices.Length; } }

        // The pieces' vertices carried into this mesh's space, merged into one sub-mesh.
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> all = new List<Vector3>();
            foreach (CombineInstance piece in combine)
            {
                if (piece.mesh == null) continue;
                // Each piece's subMeshIndex is ignored and all its vertices are taken, while Unity
                // takes only that sub-mesh.
                foreach (Vector3 v in piece.mesh.mesh_vertices)
                    all.Add(piece.transform.MultiplyPoint3x4(v));
            }
            mesh_vertices = all.ToArray();
            subMeshCount = 1;
        }

        internal void LocalBox(out Vector3 min, out Vector3 max)
        {
            min = mesh_vertices[0];
            max = mesh_vertices[0];
            foreach (Vector3 v in mesh_vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
        }
    }
}
