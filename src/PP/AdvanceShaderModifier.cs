/*
 * Passes per-node shader parameters to the node's renderer as normal and tangent data. OnRebirth
 * samples all seven parameters at the emitter's elapsed time. ModifyNode then uses those stored
 * values for non-curve parameters and resamples curve parameters on every step.
 */
using UnityEngine;
using System;

namespace PP
{
	public class AdvanceShaderModifier  : NodeModifier
	{
		public AdvanceShaderModifier(NodeModifierData data) : base(data) {
		}

		public override void OnRebirth (PPNode node)
		{			
			node.ShaderParam1 = _data.ShaderParam1.GetValue(node.EmitterElapsedTime, null);
			node.ShaderParam2 = _data.ShaderParam2.GetValue(node.EmitterElapsedTime, null);
		    node.ShaderParam3 = _data.ShaderParam3.GetValue(node.EmitterElapsedTime, null);
		    node.ShaderParam4 = _data.ShaderParam4.GetValue(node.EmitterElapsedTime, null);
		    node.ShaderParam5 = _data.ShaderParam5.GetValue(node.EmitterElapsedTime, null);
			node.ShaderParam6 = _data.ShaderParam6.GetValue(node.EmitterElapsedTime, null);
		    node.ShaderParam7 = _data.ShaderParam7.GetValue(node.EmitterElapsedTime, null);			
		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{
			Vector3 locNormal = Vector3.zero;
			// The normal's x carries the node's own age when ApplyTimeToShader is set, and a
			// constant 1 otherwise.
			locNormal.x = (_data.ApplyTimeToShader) ? node.ElapsedTime : 1.0f;
			locNormal.y = (_data.ShaderParam2.Type == DFloat.ETypes.Curve) ? _data.ShaderParam2.GetValue(node)  : node.ShaderParam2;
        	locNormal.z = (_data.ShaderParam3.Type == DFloat.ETypes.Curve) ? _data.ShaderParam3.GetValue(node)  : node.ShaderParam3;

			Vector4 locTangent = Vector4.zero;
			locTangent.x = (_data.ShaderParam4.Type == DFloat.ETypes.Curve) ? _data.ShaderParam4.GetValue(node)  : node.ShaderParam4;
        	locTangent.y = (_data.ShaderParam5.Type == DFloat.ETypes.Curve) ? _data.ShaderParam5.GetValue(node)  : node.ShaderParam5;
        	locTangent.z = (_data.ShaderParam6.Type == DFloat.ETypes.Curve) ? _data.ShaderParam6.GetValue(node)  : node.ShaderParam6;
        	locTangent.w = (_data.ShaderParam7.Type == DFloat.ETypes.Curve) ? _data.ShaderParam7.GetValue(node)  : node.ShaderParam7;
						
			// The normal holds x plus parameters 2 and 3. The tangent holds parameters 4 to 7 in
			// x, y, z, w order, and any shader reading them must use the same layout.
			node.Renderer.SetNormal(locNormal);
			node.Renderer.SetTangents(locTangent);
		}
	}
}
