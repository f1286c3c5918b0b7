/*
 * Gives a time scale by evaluating a configured curve at the given elapsed time.
 */
using UnityEngine;

namespace PP
{
	public class TimeScalar : NodeModifier
	{
		public TimeScalar(NodeModifierData data) : base(data) {

		}
		
		public float GetCurTimeScale(float elapsedTime)
		{
			return _data.TimeScaleCurve.Evaluate(elapsedTime);
		}
	}	
}
