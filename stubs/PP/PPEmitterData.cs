// PP's emitter settings of a layer: the emit shape, how and how many particles are emitted, their life.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PP
{
	public class PPEmitterData
	{
		public enum EEmitShape
		{
			Point,
			Box,
			Sphere,
			HemiSphere,
			Circle,
			Line,
			Texture,
			SkinnedMeshRenderer
		}

		public enum EEmitType
		{
			Continuous,
			Burst,
			Distance,
			Curve,
			Script
		}

		public class BurstEmitter
		{
			public float Time;
			public int BurstCount;
			public bool IsTriggered;
		}

		public EEmitShape Shape = EEmitShape.Point;
		public DVector3 ShapeOffset = new DVector3(0f, 0f, 0f);
		public DVector3 BoxSize = new DVector3(1f, 1f, 1f);
		public DFloat SphereRadius = new DFloat(1f);
		public DFloat HemiSphereRadius = new DFloat(1f);
		public DVector3 HemiSphereDir = new DVector3(0f, 1f, 0f);
		public DFloat CircleRadius = new DFloat(1f);
		public DVector3 CircleDir = new DVector3(0f, 1f, 0f);
		public DVector3 LineRay = new DVector3(0f, 0f, 1f);
		public PPTextureShape TextureShape;
		public SkinnedMeshRenderer SkinnedMesh;
		public bool EmitUniformly;

		public EEmitType EmitType = EEmitType.Continuous;
		public int MaxParticles = 10;
		public DFloat ParticleLife = new DFloat(1f);
		public DFloat Rate = new DFloat(10f);
		public int BurstCount = 10;
		public List<BurstEmitter> BurstEmitters = new List<BurstEmitter>();
		public float Distance = 1f;
		public DCurve EmitCurve = new DCurve();
		public PPEmitEvent EmitFunction = new PPEmitEvent();
		public float DelayUpdate;
		/// <summary>Seconds of emission; negative emits for ever.</summary>
		public float Duration = 1f;
	}

	/// <summary>
	/// The emitter data's older name, still used by BombModifier: its empty shape is the point.
	/// </summary>
	public static class EmitterData
	{
		public static class EPositionShape
		{
			public const PPEmitterData.EEmitShape Empty = PPEmitterData.EEmitShape.Point;
		}
	}

	/// <summary>Emission by script: called with the step and the emitter.</summary>
	public class PPEmitEvent : UnityEvent<float, PPEmitter>
	{
	}

	/// <summary>Custom stop: called each step with the stop progress (0 to 1) and the node.</summary>
	public class PPStopEvent : UnityEvent<float, PPNode>
	{
	}
}
