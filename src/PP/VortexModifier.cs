/*
 * Swirls nodes around an axis through the emitter's ClientPos. OnRebirth fixes each node's
 * magnitude and axis, either the configured one or a random perpendicular to the node's offset,
 * turned by the emitter's rotation. ModifyNode pushes the node along the tangent of its circle
 * around that axis, weakened by distance when attenuation is set.
 */
using UnityEngine;
using System;

namespace PP
{
	//------------------------------- Vortex ----------------------------------------------------
	public class VortexModifier : NodeModifier
	{
		public VortexModifier(NodeModifierData data) : base(data) {
		}

		public override void OnRebirth (PPNode node)
		{			
			// refresh the node vortex direction, its mag and its original radius
			Vector3 locAxis = node.CheckedPos - node.Emitter.ClientPos;
			if (_data.VortexRandomDir)
			{
				Vector3 locTang;
				locTang.x = UnityEngine.Random.Range(-1.0f, 1.0f);
	            locTang.y = UnityEngine.Random.Range(-1.0f, 1.0f);
	        	locTang.z = UnityEngine.Random.Range(-1.0f, 1.0f);
           		node.VortexDir = Vector3.Cross(locAxis, locTang);
			}
			else {
				node.VortexDir = _data.VortexDir;
			}
			node.VortexDir = node.Emitter.ClientRot * node.VortexDir;			
			node.VortexMag = _data.VortexMagnitude.GetValue(node.EmitterElapsedTime, node);
			// VortexOriginalRadius is the offset minus its projection onto the axis, which is the
			// node's distance from the axis.
			node.VortexOriginalRadius = (locAxis - Vector3.Project(locAxis, node.VortexDir)).magnitude;
		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{			
			// get the vortex force apply radius dir
          	Vector3 locNodeRadius = node.CheckedPos - node.Emitter.ClientPos;
            float locRadiusMag2 = locNodeRadius.sqrMagnitude;
            // Nodes sitting at the centre are skipped.
            if (locRadiusMag2 < 0.000001f)
				return;            

            float locVortexMag = (_data.VortexMagnitude.Type == DFloat.ETypes.Curve) ? _data.VortexMagnitude.GetValue(node)  :  node.VortexMag;            
            float locDot = Vector3.Dot(node.VortexDir, locNodeRadius);
            // Removes the offset's part along the axis and leaves the radial part; a node on the
            // axis ends up with zero force.
            locNodeRadius -= locDot * node.VortexDir;
			
			Vector3 locForce = Vector3.zero;
			if (locNodeRadius == Vector3.zero)
			{
				locForce = locNodeRadius;
			}
			else {
				locForce = Vector3.Cross(node.VortexDir, locNodeRadius).normalized;				
			}
			
            if (_data.VortexAttenuation < 0.0001f)
            {
                locForce *= locVortexMag * deltaTime;
            }
            else
            {
                // Force falls with the full distance to the centre raised to the attenuation, so
                // attenuation 2 at distance 2 cuts it to a quarter.
                locForce *= locVortexMag * deltaTime / Mathf.Pow(Mathf.Sqrt(locRadiusMag2), _data.VortexAttenuation);
            }

			if (_data.VortexMode == NodeModifierData.EForceMode.ApplyToVelocity)
			{
            	node.Velocity += locForce;
			}
			else {
				node.Position += locForce;	
			}
		}
	}
}
