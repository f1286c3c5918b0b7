/*
 * Pulls nodes toward a target. The target is a planar direction, a goal position, a point taken
 * from a texture, or a random point on a mesh surface. OnRebirth samples each node's magnitude and
 * direction and picks the texture or mesh point once, so each node keeps its own target.
 * ModifyNode waits out a delay, then adds the pull either to velocity or straight to position,
 * depending on the force mode.
 */
using UnityEngine;
using System;

namespace PP
{	
	public class GravityModifier : NodeModifier
	{		
		public GravityModifier(NodeModifierData data) : base(data) {
		}
		public override void OnRebirth (PPNode node)
		{			
			node.GravityMag = _data.GravityMagnitude.GetValue(node.EmitterElapsedTime, null);
			node.GravityDir = _data.GravityPlanarDir.GetValue(node.EmitterElapsedTime, node);			
			if(_data.GravityTexture != null)
			{										
				if (_data.GravityUniformly)
				{	
					// With uniform gravity the node index selects the texture point; otherwise -1
					// is passed.
					node.GravityTexturePoint  = _data.GravityTexture.GetEmitPos(node.Index);	
				}
				else {
					node.GravityTexturePoint  = _data.GravityTexture.GetEmitPos(-1);
				}
				
				node.GravityTextureActiveted = true;
			}
			
			if (_data.GravitySkinnedMesh != null)
			{
				if (_data.GravityType == NodeModifierData.EGravityType.SkinnedMesh)
				{				
					// Vertex and triangle data come from the emitter's gravity mesh, while the
					// world placement comes from the configured skinned mesh's transform.
					Vector3[] locVerts = node.Emitter._gravityMesh.vertices;
					int locNumTris = node.Emitter._gravityMesh.triangles.Length / 3;
					int locTriIndex = UnityEngine.Random.Range(0, locNumTris-1);
					int locIndex1 = node.Emitter._gravityMesh.triangles[locTriIndex * 3];
					int locIndex2 = node.Emitter._gravityMesh.triangles[locTriIndex * 3 + 1];
					int locIndex3 = node.Emitter._gravityMesh.triangles[locTriIndex * 3 + 2];
					float locAlpha = UnityEngine.Random.Range(0.0f, 1.0f);
					float locBeta = UnityEngine.Random.Range(0.0f, 1.0f);
					// Two points are placed along the edges from the first vertex at the same
					// fraction alpha. Beta then blends between them, which gives a point inside
					// the triangle.
					Vector3 locPart1 =  locVerts[locIndex1] + locAlpha*(locVerts[locIndex3] - locVerts[locIndex1]);
					Vector3 locPart2 =  locVerts[locIndex1] + locAlpha*(locVerts[locIndex2] - locVerts[locIndex1]);
					Vector3 locMeshPoint =  locPart1 + locBeta*(locPart2 - locPart1);
					// The mesh-local point is moved to world space using the transform's position
					// and rotation, without its scale.
					node.GravityMeshPoint = _data.GravitySkinnedMesh.transform.position + _data.GravitySkinnedMesh.transform.rotation * locMeshPoint;
					node.GravityMeshActiveted = true;
				}
			}
		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{			
      
			// Nothing is applied until the node has lived GravityDelay seconds. Curves are sampled
			// from the end of the delay, so a curve starts at 0 when gravity begins.
			if (node.ElapsedTime < _data.GravityDelay)
			{
				return;
			}

			if (_data.GravityType == NodeModifierData.EGravityType.Planar)
			{
				Vector3 locV = node.GravityDir;
				float locGravity = (_data.GravityMagnitude.Type == DFloat.ETypes.Curve) ? _data.GravityMagnitude.GetValue(node.ElapsedTime - _data.GravityDelay, node)  :  node.GravityMag;													
   				// The stored direction is normalized and turned by the emitter's rotation, so
   				// planar gravity follows the emitter's orientation.
   				Vector3 locGravityDir = node.Emitter.ClientRot * locV.normalized;
				node.Velocity += locGravityDir*locGravity*deltaTime;
			}
			else if (_data.GravityType == NodeModifierData.EGravityType.Spherical)
			{
				// Check if the gravity goal exists
				if (_data.GravityGoal == null) return;
				
				Vector3 locDir = _data.GravityGoal.position - node.CheckedPos;
				float locGravity = (_data.GravityMagnitude.Type == DFloat.ETypes.Curve) ? _data.GravityMagnitude.GetValue(node.ElapsedTime - _data.GravityDelay, node)  :  node.GravityMag;
				
				if (_data.GravityMode == NodeModifierData.EForceMode.ApplyToVelocity)
				{
					node.Velocity += locDir.normalized * locGravity * deltaTime;				
				}
				else {
					// Position mode moves the node toward the target at a steady rate and builds
					// up no velocity.
					node.Position += locDir.normalized * locGravity * deltaTime;		
				}
			}
			else if (_data.GravityType == NodeModifierData.EGravityType.Texture)
			{
				if (_data.GravityTexture == null) return;

				Vector3 locDir = node.GravityTexturePoint - node.CheckedPos;				
				float locGravity = (_data.GravityMagnitude.Type == DFloat.ETypes.Curve) ? _data.GravityMagnitude.GetValue(node.ElapsedTime - _data.GravityDelay, node)  :  node.GravityMag;
				if (_data.GravityMode == NodeModifierData.EForceMode.ApplyToVelocity)
				{
                    node.Velocity += locDir.normalized * locGravity * deltaTime;
				}
				else {
					node.Position += locDir.normalized * locGravity * deltaTime;		
				}								
			}
			else if (_data.GravityType == NodeModifierData.EGravityType.SkinnedMesh)
			{
				if (_data.GravitySkinnedMesh == null) return;

				Vector3 locDir = node.GravityMeshPoint - node.CheckedPos;
				float locGravity = (_data.GravityMagnitude.Type == DFloat.ETypes.Curve) ? _data.GravityMagnitude.GetValue(node.ElapsedTime - _data.GravityDelay, node)  :  node.GravityMag;
				if (_data.GravityMode == NodeModifierData.EForceMode.ApplyToVelocity)
				{
					node.Velocity += locDir.normalized * locGravity * deltaTime;
				}
				else {
					node.Position += locDir.normalized * locGravity * deltaTime;		
				}	
			}			
		}
	}	
}
