/*
 * Sets each node's velocity at rebirth. On each step it overwrites only the axes whose setting is
 * a curve, using that curve's value for the node, and leaves the other axes to other forces.
 */
using UnityEngine;
using System;

namespace PP
{	
	public class VelocityModifier : NodeModifier
	{		
		public VelocityModifier(NodeModifierData data) : base(data) {

		}
		
		public override void OnRebirth (PPNode node)
		{			
			node.Velocity = _data.Velocity.GetValue(node.EmitterElapsedTime, node);
		}

		public override void ModifyNode(PPNode node, float deltaTime)
		{
			if (_data.Velocity.DX.Type == DFloat.ETypes.Curve)
			{
				node.Velocity.x = _data.Velocity.DX.GetValue(node);
			}

			if (_data.Velocity.DY.Type == DFloat.ETypes.Curve)
			{
				node.Velocity.y = _data.Velocity.DY.GetValue(node);
			}

			if (_data.Velocity.DZ.Type == DFloat.ETypes.Curve)
			{
				node.Velocity.z = _data.Velocity.DZ.GetValue(node);
			}
		}
	}
}
