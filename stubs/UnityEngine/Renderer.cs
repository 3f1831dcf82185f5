// Stand-in for the Unity engine: Renderer, the base of everything drawn; it holds its materials and works out its bounds.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

        // Every renderer starts with a material of its own, as one placed in a scene has.
        private Material[] shared_materials = new Material[] { new Material() };

        public Material sharedMaterial
        {
            get { return shared_materials.Length > 0 ? shared_materials[0] : null; }
            set
            {
                Material[] mats = (Material[])shared_materials.Clone();
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
                shared_materials = mats;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared_materials.Clone(); }
            set { shared_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Like Unity, reading material makes this renderer's own copy of the shared material the
        // first time, so changes reach no other renderer.
        public Material material
        {
            get
            {
                if (shared_materials.Length == 0 || shared_materials[0] == null) return null;
                if (shared_materials[0].instance_owner != this) sharedMaterial = Instanced(shared_materials[0]);
                return shared_materials[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] mats = (Material[])shared_materials.Clone();
                for (int i = 0; i < mats.Length; i++)
                    if (mats[i] != null && mats[i].instance_owner != this) mats[i] = Instanced(mats[i]);
                shared_materials = mats;
                return (Material[])mats.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material Instanced(Material source)
        {
            Material copy = new Material(source);
            copy.name = source.name.EndsWith(" (Instance)") ? source.name : source.name + " (Instance)";
            copy.instance_owner = this;
            return copy;
        }

        // World-space box around what is drawn: the local box of the text, the mesh or a unit
        // cube, carried through the transform.
        public Bounds bounds
        {
            get
            {
                Vector3 local_min, local_max;
                LocalBox(out local_min, out local_max);
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? local_min.x : local_max.x,
                                                 (i & 2) == 0 ? local_min.y : local_max.y,
                                                 (i & 4) == 0 ? local_min.z : local_max.z);
                    Vector3 p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        private void LocalBox(out Vector3 min, out Vector3 max)
        {
            TextMesh text_mesh = GetComponent<TextMesh>();
            if (text_mesh != null)
            {
                text_mesh.LocalBox(out min, out max);
                return;
            }
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null && filter.sharedMesh.VertexCount > 0)
            {
                filter.sharedMesh.LocalBox(out min, out max);
                return;
            }
            min = new Vector3(-0.5f, -0.5f, -0.5f);
            max = new Vector3(0.5f, 0.5f, 0.5f);
        }
    }
}
