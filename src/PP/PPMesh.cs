/*
 * Holds growable vertex, normal, tangent, UV, colour and index arrays that callers claim in ranges
 * through GetVertices, and uploads them to a Unity Mesh. In 3D mode, unless a mesh object is
 * forced, Update draws the mesh itself with Graphics.DrawMesh. Otherwise a separate GameObject
 * with a MeshFilter and MeshRenderer owns and renders it. Initialize must run before GetVertices,
 * since EnlargeArrays copies the existing arrays. InitializeNoRebuid resets the claimed counts but
 * keeps the arrays, so ranges can be handed out again from the start.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace PP
{
	public class PPMesh
	{
		protected List<VertexSegment> SegmentList = new List<VertexSegment>();
		public Vector3[] Vertices;
		public Vector3[] Normals;
		public Vector4[] Tangents;
		public int[] Indices;
		public Vector2[] UVs;

		/// <summary>
		/// Growth step for the arrays: each enlargement adds a whole multiple of 108 entries.
		/// </summary>
		public const int BlockSize = 108;

		protected Mesh _mesh;
		protected Material _material;
		protected int _meshLayer;

		/// <summary>
		/// Allocated vertex capacity, while _vertexUsed is the part already handed out in segments.
		/// The index counters work the same way.
		/// </summary>
		protected int _vertexTotal;
		protected int _vertexUsed;

		protected int _indexTotal;
		protected int _indexUsed;

		public Color[] Colors;
		protected PPLayer _layer;

		public bool IndiceChanged = false;
		public bool ColorChanged = false;
		public bool UVChanged = false;
		public bool VertChanged = false;
		public bool NormalChanged = false;
		public bool TangentsChanged = false;
		/// <summary>
		/// Set when array lengths change; it tells Update to clear the mesh before reassigning the
		/// arrays.
		/// </summary>
		protected bool _vertCountChanged = false;
		protected PhantomParticle _pp ;
		protected MeshFilter _meshFilter ;

		protected bool _useAdvanceShader = false;

		public PPMesh(Material material, int meshLayer, PhantomParticle pp, PPLayer layer = null)
		{
			_vertexTotal = _vertexUsed = 0;

			_vertCountChanged = false;
			_material = material;
			_meshLayer = meshLayer;
			if (pp.UseEnv == PhantomParticle.E3D2D.UseWith3D && PPCONST.ForceUseMeshObject == false)
				_mesh = new Mesh ();
			else
				CreateMeshObj (pp, material);
			IndiceChanged = true;
			ColorChanged = true;
			UVChanged = true;
			VertChanged = true;
			NormalChanged = true;
			TangentsChanged = true;
			_pp = pp;
			_layer = layer;
			// Tangent arrays are kept only when the material's shader name contains PP/ADV.
			_useAdvanceShader = material.shader.name.Contains ("PP/ADV");
		}

		public bool UseAdvanceShader 
		{ 
			get 
			{ 
				return _useAdvanceShader;
			} 
		}

		public Mesh MyMesh
		{
			get
			{
				if (_pp.UseEnv == PhantomParticle.E3D2D.UseWith3D && PPCONST.ForceUseMeshObject == false) 
				{
					return _mesh;
				} 
				else 
				{
					// Returns null once the mesh object has been destroyed.
					if (_meshFilter == null || _meshFilter.gameObject == null)
						return null;
					return _meshFilter.sharedMesh;
				}
			}
		}

		/// <summary>
		/// The standalone mesh is destroyed immediately. On the GameObject path, both the mesh and
		/// its object go through deferred Destroy.
		/// </summary>
		public void Destroy()
		{
			if (_pp.UseEnv == PhantomParticle.E3D2D.UseWith3D && PPCONST.ForceUseMeshObject == false) 
			{
				GameObject.DestroyImmediate (_mesh);
			} 
			else 
			{
				if (_meshFilter == null || _meshFilter.gameObject == null)
					return;
				GameObject.Destroy (_meshFilter.sharedMesh);
				GameObject.Destroy (_meshFilter.gameObject);
			}
		}
		private void CreateMeshObj(PhantomParticle pp, Material material)
		{
			GameObject go = new GameObject ("_PhantomParticleMesh:" + pp.name + "|material:" + material.name);
			go.layer = pp.gameObject.layer;

			go.AddComponent<MeshFilter> ();
			go.AddComponent<MeshRenderer> ();

			go.transform.position = Vector3.zero;
			go.transform.rotation = Quaternion.identity;
			go.transform.localScale = Vector3.one * pp.Scale;
			_meshFilter = go.GetComponent (typeof(MeshFilter)) as MeshFilter;
			MeshRenderer mr = go.GetComponent (typeof(MeshRenderer)) as MeshRenderer;
			mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			mr.receiveShadows = false;
			mr.GetComponent<Renderer> ().sharedMaterial = material;
			mr.sortingLayerName = pp.SortingLayerName;
			mr.sortingOrder = pp.SortingOrder;
			_meshFilter.sharedMesh = new Mesh ();
		}

		public void Clear()
		{
			MyMesh.Clear ();
		}
		public void InitializeNoRebuid()
		{
			_vertexUsed = _indexUsed = 0;
		}
		public void Initialize()
		{
			// Starts with room for one quad: four vertices and six indices.
			Vertices = new Vector3[4];
			UVs = new Vector2[4];
			Colors = new Color[4];
			Indices = new int[6];
			Normals = new Vector3[4];
			_vertexTotal = 4;
			_indexTotal = 6;

			_vertexUsed = _indexUsed = 0;
			_vertCountChanged = IndiceChanged = ColorChanged = UVChanged = VertChanged = NormalChanged =TangentsChanged = true;
			if (UseAdvanceShader) {
				Tangents = new Vector4[4];
			}
		}

		/// <summary>
		/// Claims the next vcount vertices and icount indices. Growth adds (count/108+1)*108, which
		/// is always more than the request, so the claimed range fits. Example: with 100 of 108
		/// used, vcount 12 grows capacity by 108 to 216, and the segment starts at 100.
		/// </summary>
		public VertexSegment GetVertices(int vcount, int icount)
		{
			
			int toCreateMoreVertices = 0;
			int toCreateMoreIndices = 0;

			if (_vertexUsed + vcount > _vertexTotal)
			{
				toCreateMoreVertices = (vcount / BlockSize + 1) * BlockSize;
			}

			if (_indexUsed + icount > _indexTotal)
			{
				toCreateMoreIndices = (icount / BlockSize + 1) * BlockSize;
			}

			_vertexUsed += vcount;
			_indexUsed += icount;

			if (toCreateMoreVertices != 0 || toCreateMoreIndices != 0)
			{
				EnlargeArrays(toCreateMoreVertices, toCreateMoreIndices);

				_vertexTotal += toCreateMoreVertices;
				_indexTotal += toCreateMoreIndices;
			}

			VertexSegment segment = new VertexSegment(_vertexUsed - vcount, vcount, _indexUsed - icount, icount, this);

			return segment;
		}

		public void EnlargeArrays(int count, int icount)
		{
			Vector3[] verts = this.Vertices;
			this.Vertices = new Vector3[this.Vertices.Length + count];
			verts.CopyTo(this.Vertices, 0);

			Vector3[] normals = this.Normals;
			this.Normals = new Vector3[this.Normals.Length + count];
			normals.CopyTo(this.Normals, 0);
			if (UseAdvanceShader) {
				Vector4[] tangents = this.Tangents;
				this.Tangents = new Vector4[this.Tangents.Length + count];
				tangents.CopyTo(this.Tangents, 0);
			}
			Vector2[] uvs = this.UVs;
			this.UVs = new Vector2[this.UVs.Length + count];
			uvs.CopyTo(this.UVs, 0);

			Color[] colors = this.Colors;
			this.Colors = new Color[this.Colors.Length + count];
			colors.CopyTo(this.Colors, 0);

			int[] indices = this.Indices;
			this.Indices = new int[this.Indices.Length + icount];
			indices.CopyTo(this.Indices, 0);

			// Flags every array so Update re-uploads all of them with their new lengths.
			_vertCountChanged = true;
			IndiceChanged = true;
			ColorChanged = true;
			UVChanged = true;
			VertChanged = true;
			TangentsChanged = true;
			NormalChanged = true;
		}

		public class VertexSegment
		{
			public int VertStart, IndexStart, VertCount, IndexCount;
			public PPMesh Pool;

			public VertexSegment(int start, int count, int istart, int icount, PPMesh pool)
			{
				this.VertStart = start;
				this.VertCount = count;
				this.IndexCount = icount;
				this.IndexStart = istart;
				this.Pool = pool;
			}

			/// <summary>
			/// Zeroing the indices makes this segment's triangles degenerate, so they draw nothing
			/// while the vertices stay claimed.
			/// </summary>
			public void ClearIndices()
			{
				for (int i = IndexStart; i < IndexStart + IndexCount; ++i)
				{
					Pool.Indices[i] = 0;
				}

				Pool.IndiceChanged = true;
			}
		}

		public void Update()
		{
			if (MyMesh == null)
				return;
			Bounds bounds = MyMesh.bounds;

			// Widens the bounds to include a point midway between the camera's near and far planes
			// along its view direction. For example, near 1 and far 101 gives a point 51 units
			// ahead, so the bounds reach into the camera's view.
			float cameraRange = (_layer.MyCamera.farClipPlane - _layer.MyCamera.nearClipPlane) / 2 + _layer.MyCamera.nearClipPlane;
			bounds.Encapsulate (_layer.MyCamera.transform.position + _layer.MyCamera.transform.forward * cameraRange);
			MyMesh.bounds = bounds;

			if (_vertCountChanged)
			{
				// Clearing drops the old triangles before arrays of a new length are assigned.
				MyMesh.Clear();
			}
			MyMesh.MarkDynamic();
			// Vertices are uploaded on every call; the other arrays only when their flag is set.
			MyMesh.vertices = Vertices;

			if (UVChanged) MyMesh.uv = UVs;

			if (ColorChanged) MyMesh.colors = Colors;
			if (IndiceChanged) MyMesh.triangles = Indices;
			if (NormalChanged) MyMesh.normals = Normals;
			if (UseAdvanceShader && TangentsChanged)
				MyMesh.tangents = Tangents;

			_vertCountChanged = false;
			IndiceChanged = false;
			ColorChanged = false;
			UVChanged = false;
			VertChanged = false;
			TangentsChanged = false;
			NormalChanged = false;
			if (_pp.UseEnv == PhantomParticle.E3D2D.UseWith3D && PPCONST.ForceUseMeshObject == false) {
				// Draws at the world origin, scaled by the PhantomParticle scale. This matches the
				// scale CreateMeshObj gives the mesh object.
				Matrix4x4 matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, Vector3.one * _pp.Scale);
				Graphics.DrawMesh (_mesh, matrix, _material, _meshLayer, null, 0, null, false, false);
			}
		}
	}
}
