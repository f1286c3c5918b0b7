// PP's other settings of a layer: how its particles are drawn, its sub-emitters and its collision start.
using UnityEngine;

namespace PP
{
	/// <summary>Keeps the drawing settings; PPTools counts vertices from them.</summary>
	public class PPRendererData
	{
		public enum EType
		{
			Mesh,
			Cone,
			CustomMesh,
			RibbonTrail,
			Rope,
			ShrinkTrail
		}

		public EType Type = EType.Mesh;
		public int ConeSegment = 8;
		public Mesh CustomMesh;
		public int RibbonTrailMaxElement = 8;
		public int RopeElementCount = 8;
		public int ShrinkTrailGranularity = 8;
	}

	/// <summary>Effects started where a particle is born, collides or dies.</summary>
	public class PPSubEmitterData
	{
		public bool UseSubEmitters;
		public PhantomParticle BirthEmitter;
		public PhantomParticle CollisionEmitter;
		public PhantomParticle DeathEmitter;
	}

	/// <summary>Keeps the layer's world position from when it was initialized.</summary>
	public class PPCollisionData
	{
		public Vector3 StartPosition;

		public void Initialize(Vector3 position)
		{
			StartPosition = position;
		}
	}
}
