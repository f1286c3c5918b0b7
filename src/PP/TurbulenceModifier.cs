/*
 * Adds random jitter to node velocity on each step. Each axis gets a random value, scaled by a
 * magnitude and by a force vector turned by the emitter's rotation. When attenuation is set, the
 * jitter weakens with the distance between CheckedPos and ClientPos.
 */
using UnityEngine;
using System;

namespace PP
{
	public class TurbulenceModifier : NodeModifier
	{
		public TurbulenceModifier(NodeModifierData data) : base(data) {			
		}

		public override void OnRebirth (PPNode node)
		{			
			node.TurbulenceMag = _data.TurbulenceMagnitude.GetValue(node.EmitterElapsedTime, null);
		}

		protected void ModifyNodeNoAttenuation(PPNode node, float deltaTime)
		{
			float locNodeTurb = (_data.TurbulenceMagnitude.Type == DFloat.ETypes.Curve) ? _data.TurbulenceMagnitude.GetValue(node)  :  node.TurbulenceMag;
			Vector3 locVel;
			locVel.x = UnityEngine.Random.Range(-1f, 1f);
            locVel.y = UnityEngine.Random.Range(-1f, 1f);
        	locVel.z = UnityEngine.Random.Range(-1f, 1f);
			locVel *= locNodeTurb;
			// The force is rotated by the emitter first and then multiplied axis by axis with the
			// random vector.
			locVel = Vector3.Scale(locVel,  node.Emitter.ClientRot * _data.TurbulenceForce.GetValue(node.ElapsedTime, node));
			node.Velocity += locVel;
		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{						
			// Attenuation at or below Mathf.Epsilon takes the path that ignores distance.
			if (_data.TurbulenceAttenuation <= Mathf.Epsilon)
			{
				ModifyNodeNoAttenuation(node, deltaTime);
				return;
			}

			// apply magnitude
            float locNodeTurb = (_data.TurbulenceMagnitude.Type == DFloat.ETypes.Curve) ? _data.TurbulenceMagnitude.GetValue(node)  :  node.TurbulenceMag;
            float locDist = (node.CheckedPos - node.ClientPos).magnitude;
            Vector3 locVel;
            locVel.x = UnityEngine.Random.Range(-1f, 1f);
            locVel.y = UnityEngine.Random.Range(-1f, 1f);
        	locVel.z = UnityEngine.Random.Range(-1f, 1f);						
            // Divides by 1 plus distance times attenuation; distance 4 with attenuation 0.5 leaves
            // a third of the magnitude.
            locVel *= locNodeTurb / (1.0f + locDist * _data.TurbulenceAttenuation);
			locVel = Vector3.Scale(locVel,  node.Emitter.ClientRot * _data.TurbulenceForce.GetValue(node.ElapsedTime, node));
	        node.Velocity += locVel;											
		}
	}
}
