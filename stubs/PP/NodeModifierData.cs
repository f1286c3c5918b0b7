// PP's settings of one modifier of a layer (what changes a particle over its life); CreateInstance makes the modifier.
using UnityEngine;

namespace PP
{
	public class NodeModifierData
	{
		public enum EType
		{
			Acceleration,
			AdvanceShader,
			Bomb,
			Color,
			Custom,
			Drag,
			Gravity,
			Rotation,
			Scale,
			TimeScalar,
			Turbulence,
			UV,
			Velocity,
			Vortex
		}

		public enum EGravityType
		{
			Planar,
			Spherical,
			Texture,
			SkinnedMesh
		}

		public enum EForceMode
		{
			ApplyToVelocity,
			ApplyToPosition
		}

		public enum EUVChangeType
		{
			Animation,
			TextureSheet,
			Scroll,
			Scale
		}

		public enum EBombType
		{
			Spherical,
			Planar,
			Cylindrical
		}

		public enum EBombDecayType
		{
			Constant,
			Linear,
			Exponential
		}

		public EType Type;

		public DFloat Acceleration = new DFloat();

		public bool ApplyTimeToShader;
		public DFloat ShaderParam1 = new DFloat();
		public DFloat ShaderParam2 = new DFloat();
		public DFloat ShaderParam3 = new DFloat();
		public DFloat ShaderParam4 = new DFloat();
		public DFloat ShaderParam5 = new DFloat();
		public DFloat ShaderParam6 = new DFloat();
		public DFloat ShaderParam7 = new DFloat();

		public DFloat BombMagnitude = new DFloat();
		public Vector3 BombDir = Vector3.up;
		public EBombType BombType;
		public EBombDecayType BombDecayType;
		public float BombDecay = 1f;

		public DColor ColorAdd = new DColor();

		public DFloat DragMagnitude = new DFloat();
		public bool DragInDirection;
		public Vector3 DragDirection;
		public float DragAttenuation;

		public EGravityType GravityType;
		public DFloat GravityMagnitude = new DFloat();
		public DVector3 GravityPlanarDir = new DVector3(0f, -1f, 0f);
		public float GravityDelay;
		public Transform GravityGoal;
		public EForceMode GravityMode;
		public PPTextureShape GravityTexture;
		public bool GravityUniformly;
		public SkinnedMeshRenderer GravitySkinnedMesh;

		public DFloat RotationAdd = new DFloat();

		public DFloat ScaleXAdd = new DFloat();
		public DFloat ScaleYAdd = new DFloat();
		public bool ScaleUniformly;

		public AnimationCurve TimeScaleCurve = new AnimationCurve(new Keyframe(0f, 1f));

		public DFloat TurbulenceMagnitude = new DFloat();
		public DVector3 TurbulenceForce = new DVector3(1f, 1f, 1f);
		public float TurbulenceAttenuation;

		public EUVChangeType UVChangeType;
		public Vector2 UVStart = Vector2.zero;
		public Vector2 UVDimensions = Vector2.one;
		public int XTile = 1;
		public int YTile = 1;
		public DFloat UVFrame = new DFloat();
		/// <summary>Seconds of one animation pass; negative stretches it over the particle's life.</summary>
		public float UVLoopTime = -1f;
		public DFloat UVScrollXSpeed = new DFloat();
		public DFloat UVScrollYSpeed = new DFloat();
		public DFloat UVScaleXSpeed = new DFloat();
		public DFloat UVScaleYSpeed = new DFloat();

		public DVector3 Velocity = new DVector3(0f, 0f, 0f);

		public DFloat VortexMagnitude = new DFloat();
		public Vector3 VortexDir = Vector3.up;
		public bool VortexRandomDir;
		public float VortexAttenuation;
		public EForceMode VortexMode;

		public NodeModifier CreateInstance()
		{
			switch (Type)
			{
				case EType.Acceleration: return new AccelerationModifier(this);
				case EType.AdvanceShader: return new AdvanceShaderModifier(this);
				case EType.Bomb: return new BombModifier(this);
				case EType.Color: return new ColorModifier(this);
				case EType.Drag: return new DragModifier(this);
				case EType.Gravity: return new GravityModifier(this);
				case EType.Rotation: return new RotationModifier(this);
				case EType.Scale: return new ScaleModifier(this);
				case EType.TimeScalar: return new TimeScalar(this);
				case EType.Turbulence: return new TurbulenceModifier(this);
				case EType.UV: return new UVModifier(this);
				case EType.Velocity: return new VelocityModifier(this);
				case EType.Vortex: return new VortexModifier(this);
				default: return new CustomModifier(this);
			}
		}
	}
}
