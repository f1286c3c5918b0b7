/*
 * Slows a bounce velocity by a fixed resistance on each step and moves the node by it. It returns
 * true once the velocity has turned around.
 */
using UnityEngine;

namespace PP
{
	public class BounceModifier
	{
		protected Vector3 _bounceVelocity;
		protected float _resistance;
		protected Vector3 _oriBounceVelocity;

		public BounceModifier(Vector3 vel, float resis)
		{
			_bounceVelocity = vel;
			_resistance = resis;
			_oriBounceVelocity = _bounceVelocity;
		}

		public bool DoBounce(PPNode node, float deltaTime)
		{			
			_bounceVelocity = _bounceVelocity - _bounceVelocity.normalized * _resistance*deltaTime;		
			// Reversal is checked against the starting velocity, and the node is not moved on that
			// step.
			if ((Vector3.Dot(_bounceVelocity, _oriBounceVelocity) <= 0))
			{
				return true;			
			}
			node.Position += _bounceVelocity * deltaTime;
			return false;			
		}
	}
}
