/*
 * Slows node velocity by a drag fraction on each step. The basic path scales velocity evenly. The
 * direction and attenuation options weaken drag with distance from the emitter's ClientPos and by
 * how well the motion lines up with a drag direction.
 */
using UnityEngine;
using System;

namespace PP
{
	public class DragModifier : NodeModifier
	{
		public DragModifier(NodeModifierData data) : base(data) {
		}

		public override void OnRebirth (PPNode node)
		{			
			node.DragMagnitude = _data.DragMagnitude.GetValue(node.EmitterElapsedTime, node);
		}

		protected void UpdateNoAttenuationNoDir (PPNode node, float deltaTime)
		{
			float locDrag = (_data.DragMagnitude.Type == DFloat.ETypes.Curve) ? _data.DragMagnitude.GetValue(node)  : node.DragMagnitude;
			float locDragValue = locDrag * deltaTime;
			// A fraction of 1 or more would flip the velocity, so the node is stopped instead;
			// drag 2 over 0.6 s gives 1.2, which stops it.
			if (locDragValue < 1.0f)
			{
				node.Velocity *= (1 - locDragValue);
			}
			else {
				node.Velocity = Vector3.zero;
			}
		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{			
			if ((!_data.DragInDirection) && (_data.DragAttenuation < Mathf.Epsilon))
			{				
				UpdateNoAttenuationNoDir(node, deltaTime);
				return;
			}

			Vector3 locDir = Vector3.one;
			if (_data.DragInDirection && (_data.DragDirection != Vector3.zero))
			{
				locDir = node.Emitter.ClientRot * _data.DragDirection;
				locDir.Normalize();
			}

			float locDist = (node.CheckedPos - node.Emitter.ClientPos).magnitude;
			float locDragDot = 1.0f;
			if (_data.DragInDirection)
			{
				Vector3 locNodeVel = node.Velocity;
				locNodeVel.Normalize();
				locDragDot = Vector3.Dot(locNodeVel, locDir);
			}

			float locDrag = (_data.DragMagnitude.Type == DFloat.ETypes.Curve) ? _data.DragMagnitude.GetValue(node)  : node.DragMagnitude;
			// Drag is divided by 1 plus distance times attenuation. A node moving against the drag
			// direction gets a negative dot, so it speeds up.
			float locDragValue = locDrag * deltaTime * locDragDot / (1.0f + locDist * _data.DragAttenuation);
			if (locDragValue < 1.0f)
			{
				node.Velocity -= locDragValue * node.Velocity;
			}
			else {
				node.Velocity = Vector3.zero;
			}
		}
	}
}
