/*
 * Sets a node's spawn rotation and keeps the original. The modifier either resets rotation to the
 * original plus a curve sampled for the node, or adds a per-second rate picked at rebirth.
 */
using UnityEngine;
using System;

namespace PP
{
	[Serializable]
	public class RotationInitializer : NodeInitializer
	{		
		public RotationInitializer(NodeInitializerData data) : base(data) {
		}

		public override void InitNode (PPNode node)
		{			
			node.OriRotation = node.Rotation = _data.Rotation.GetValue(node.EmitterElapsedTime);
		}
	}

	public class RotationModifier : NodeModifier
	{		
		public RotationModifier(NodeModifierData data) : base(data) {

		}

		public override void OnRebirth (PPNode node)
		{			
			node.RotationAdd = _data.RotationAdd.GetValue(node.EmitterElapsedTime);
		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{			
			if (_data.RotationAdd.Type == DFloat.ETypes.Curve)
			{
				node.Rotation = node.OriRotation + _data.RotationAdd.GetValue(node);
			}
			else {
				// A rate of 90 over 0.5 s adds 45.
				node.Rotation += node.RotationAdd * deltaTime;
			}
		}
	}
}
