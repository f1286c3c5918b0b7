// PP's settings of one initializer of a layer (a particle's start values); CreateInstance makes the initializer.
using UnityEngine;

namespace PP
{
	public class NodeInitializerData
	{
		public enum EType
		{
			Color,
			Direction,
			Position,
			Rotation,
			Scale,
			UV
		}

		public enum EDirectionType
		{
			Cone,
			Arc,
			Planar,
			Sphere,
			Tangent
		}

		public EType Type;

		public DColor StartColor = new DColor();

		public EDirectionType DType;
		public DFloat ConeAngle = new DFloat(30f);
		public DVector3 ConeDirection = new DVector3(0f, 1f, 0f);
		public DFloat ArcAngle = new DFloat(90f);
		public DVector3 ArcDir = new DVector3(0f, 0f, 1f);
		public DVector3 PlanarDir = new DVector3(0f, 1f, 0f);
		public DVector3 TangentNormal = new DVector3(0f, 1f, 0f);
		public bool DirInheritRotation;
		public DFloat DirectionSpeed = new DFloat(1f);

		public DFloat Rotation = new DFloat();

		public DFloat ScaleX = new DFloat(1f);
		public DFloat ScaleY = new DFloat(1f);
		public bool ScaleUniformly;

		public bool UVBuildFrames;
		public Vector2 UVStart = Vector2.zero;
		public Vector2 UVDimensions = Vector2.one;
		public int XTile = 1;
		public int YTile = 1;
		public DFloat UVFrame = new DFloat();

		public NodeInitializer CreateInstance()
		{
			switch (Type)
			{
				case EType.Color: return new ColorInitializer(this);
				case EType.Direction: return new DirectionInitializer(this);
				case EType.Position: return new PositionInitializer(this);
				case EType.Rotation: return new RotationInitializer(this);
				case EType.Scale: return new ScaleInitializer(this);
				default: return new UVInitializer(this);
			}
		}
	}
}
