/*
 * Changes each node's speed along its current heading. A fixed acceleration is sampled once at
 * rebirth, while a curve is resampled on every update.
 */
using UnityEngine;
using System;

namespace PP
{
	public class AccelerationModifier : NodeModifier
	{
		public AccelerationModifier(NodeModifierData data) : base(data) {
		}

		public override void OnRebirth (PPNode node)
		{			
			node.Acceleration = _data.Acceleration.GetValue(node.EmitterElapsedTime, node);
		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{
			float locAccel = (_data.Acceleration.Type == DFloat.ETypes.Curve) ? _data.Acceleration.GetValue(node) : node.Acceleration;
			// A zero velocity normalizes to zero, so a node at rest never gains speed here.
			node.Velocity += node.Velocity.normalized * locAccel * deltaTime;
		}
	}	
}
