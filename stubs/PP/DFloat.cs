// PP's animated values: a float, vector or colour given as a constant, a random range or a curve over time.
using UnityEngine;

namespace PP
{
	public class DFloat
	{
		public enum ETypes
		{
			Constant,
			RandomBetweenTwoConstants,
			Curve
		}

		public ETypes Type = ETypes.Constant;
		public float Constant;
		public float Min;
		public float Max;
		public AnimationCurve Curve = new AnimationCurve();

		public DFloat()
		{
		}

		public DFloat(float constant)
		{
			Constant = constant;
		}

		/// <summary>
		/// A random value is drawn anew on each call; a curve is read at time (seconds).
		/// </summary>
		public float GetValue(float time, PPNode node)
		{
			switch (Type)
			{
				case ETypes.RandomBetweenTwoConstants:
					return Random.Range(Min, Max);
				case ETypes.Curve:
					return Curve.Evaluate(time);
				default:
					return Constant;
			}
		}

		public float GetValue(float time)
		{
			return GetValue(time, null);
		}

		/// <summary>
		/// The value at the node's own age.
		/// </summary>
		public float GetValue(PPNode node)
		{
			return GetValue(node.ElapsedTime, node);
		}
	}

	public class DVector3
	{
		public DFloat DX;
		public DFloat DY;
		public DFloat DZ;

		public DVector3(float x, float y, float z)
		{
			DX = new DFloat(x);
			DY = new DFloat(y);
			DZ = new DFloat(z);
		}

		public Vector3 GetValue(float time, PPNode node)
		{
			return new Vector3(DX.GetValue(time, node), DY.GetValue(time, node), DZ.GetValue(time, node));
		}

		public Vector3 GetValue(float time)
		{
			return GetValue(time, null);
		}
	}

	public class DColor
	{
		public DFloat DR = new DFloat(1f);
		public DFloat DG = new DFloat(1f);
		public DFloat DB = new DFloat(1f);
		public DFloat DA = new DFloat(1f);

		public Color GetValue(float time, PPNode node)
		{
			return new Color(DR.GetValue(time, node), DG.GetValue(time, node), DB.GetValue(time, node), DA.GetValue(time, node));
		}

		public Color GetValue(float time)
		{
			return GetValue(time, null);
		}
	}

	public class DCurve
	{
		public AnimationCurve Curve = new AnimationCurve();

		public float Evaluate(float time, PPNode node)
		{
			return Curve.Evaluate(time);
		}
	}
}
