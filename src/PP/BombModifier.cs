using UnityEngine;
using System;

namespace PP
{
	public class BombModifier : NodeModifier
	{
		public BombModifier(NodeModifierData data) : base(data) {
		}

		public override void OnRebirth (PPNode node)
		{			
			// The blast strength is sampled once at emission.
			node.BombMag = _data.BombMagnitude.GetValue(node.EmitterElapsedTime, null);
		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{
			deltaTime = 0.01666f;
			float locMagnitude = node.BombMag;

			// get bomb direction
			UnityEngine.Vector3 locDir = node.Emitter.ClientRot * _data.BombDir;
			// The blast centre is the client position, so the offset points from that centre out
			// to the particle.
			UnityEngine.Vector3 locRadius = node.CheckedPos - node.ClientPos;

			// when the position shape is empty, random the radius
			if (node.Layer.EmitterData.Shape == EmitterData.EPositionShape.Empty)
			{
				locRadius.x = UnityEngine.Random.Range(-1.0f, 1.0f);
				locRadius.y = UnityEngine.Random.Range(-1.0f, 1.0f);
				locRadius.z = UnityEngine.Random.Range(-1.0f, 1.0f);
			}

			// if the radius squaremag is tiny, no bomb will be applied to it, cos it's the center of the bomb
			if (locRadius.sqrMagnitude <= 0.0001f)
			{
				return;
			}

			float locEffectiveRadius = locRadius.magnitude;			
			UnityEngine.Vector3 locForceDir = UnityEngine.Vector3.zero;
			float locDecay = _data.BombDecay;

			// when the decay type is constant, or the node's distance to bomb centre is not greater than bomb decay, add the bomb force
			if ((_data.BombDecayType == NodeModifierData.EBombDecayType.Constant) || (locEffectiveRadius <= locDecay))
			{
				switch(_data.BombType)
				{
					case NodeModifierData.EBombType.Spherical :
						locForceDir = locRadius / locEffectiveRadius;						
						break;
					case NodeModifierData.EBombType.Planar :
						// Planar blasts push along the blast direction on whichever side of the
						// plane the particle lies, with strength based on its distance to the
						// plane.
						locEffectiveRadius = UnityEngine.Vector3.Dot(locDir, locRadius);
						// when the effective radius is smaller than 0 (means the node is behind the bomb plane)
						// the force points the opposite way
						if (locEffectiveRadius < 0)
						{
							locEffectiveRadius = -locEffectiveRadius;							
							locForceDir = -locDir;
						}
						else {
							locForceDir = locDir;
						}
						
						break;
					case NodeModifierData.EBombType.Cylindrical :
						// Removes the part along the axis, which leaves the outward offset from
						// the axis line.
						locEffectiveRadius = UnityEngine.Vector3.Dot(locDir, locRadius);
						
						locForceDir = locRadius - locEffectiveRadius * locDir;

						locEffectiveRadius = locForceDir.magnitude;
						if (locEffectiveRadius != 0.0f)
						{
							locForceDir /= locEffectiveRadius;
						}						
						break;
				}

				float locDirFactor = 1;
				if (_data.BombDecayType == NodeModifierData.EBombDecayType.Linear)
				{
					// Linear decay falls from 1 at the centre to 0 at the decay distance; for
					// example, a decay of 4 at a radius of 1 gives 0.75.
					locDirFactor = (locDecay - locEffectiveRadius) / locDecay;
				}
				else if (_data.BombDecayType == NodeModifierData.EBombDecayType.Exponential)
				{
					// Exponential decay gives about 0.37 at a radius equal to the decay distance.
					locDirFactor = Mathf.Exp(-locEffectiveRadius / locDecay);
				}

				// The force falls off with the square of the time the blast has been applied to
				// this particle. BombModifierTime must be above zero before the division.
				node.BombModifierTime += deltaTime;

				locMagnitude /= (node.BombModifierTime * node.BombModifierTime);

				node.Velocity += locDirFactor * locMagnitude * deltaTime * locForceDir;
			}
		}
	}
}
