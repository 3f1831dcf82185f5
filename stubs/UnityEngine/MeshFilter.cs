// Stand-in for the Unity engine: MeshFilter, the holder of a GameObject's mesh.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }
}
