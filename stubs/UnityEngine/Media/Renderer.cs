// Stand-ins for Unity's renderers and mesh holders: they keep their materials, meshes and settings; they draw nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] mMaterials = new Material[0];
        bool mOwnMaterials;

        public bool enabled = true, receiveShadows = true, useLightProbes = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        /// <summary>
        /// A settable field that nothing updates here, unlike Unity's read-only world-space bounds.
        /// </summary>
        public Bounds bounds;

        public bool castShadows
        {
            get { return shadowCastingMode != ShadowCastingMode.Off; }
            set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; }
        }

        public Material sharedMaterial
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set { mMaterials = new Material[] { value }; mOwnMaterials = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])mMaterials.Clone(); }
            set { mMaterials = (Material[])value.Clone(); mOwnMaterials = false; }
        }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared ones.
        public Material[] materials
        {
            get
            {
                if (!mOwnMaterials)
                {
                    for (int i = 0; i < mMaterials.Length; i++)
                        if (mMaterials[i] != null) mMaterials[i] = new Material(mMaterials[i]);
                    mOwnMaterials = true;
                }
                return (Material[])mMaterials.Clone();
            }
            set { mMaterials = (Material[])value.Clone(); mOwnMaterials = true; }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { mMaterials = new Material[] { value }; mOwnMaterials = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        /// <summary>
        /// Copies only vertices and triangles and applies no skinning, unlike Unity, which bakes
        /// the current deformed pose.
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.triangles = sharedMesh.triangles;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself, unlike Unity, which hands this filter its own copy.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MaterialPropertyBlock { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Vector4[] tangents = new Vector4[0];
        public Bounds bounds;

        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; triangles = new int[0];
            uv = new Vector2[0]; colors = new Color[0]; tangents = new Vector4[0];
        }

        // Only a hint to the GPU upload in Unity.
        public void MarkDynamic() { }

        /// <summary>
        /// Keeps only transformed vertices and triangles in one list, unlike Unity, which also
        /// combines normals, UVs and submeshes.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var verts = new System.Collections.Generic.List<Vector3>();
            var tris = new System.Collections.Generic.List<int>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null) continue;
                int offset = verts.Count;
                foreach (Vector3 v in c.mesh.vertices) verts.Add(c.transform.MultiplyPoint3x4(v));
                foreach (int t in c.mesh.triangles) tris.Add(t + offset);
            }
            Clear();
            vertices = verts.ToArray();
            triangles = tris.ToArray();
        }
    }
}
