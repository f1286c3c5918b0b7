/*
 * Picks each new node's starting direction using one of five modes, sampling their settings at the
 * emitter's elapsed time. It then records a copy turned by the emitter's rotation, along with a
 * speed. The sphere and tangent modes read the node's position, so that position must already be
 * set.
 */
using UnityEngine;
using System;

namespace PP
{	
	public class DirectionInitializer : NodeInitializer
	{
		public DirectionInitializer(NodeInitializerData data)
			: base(data)
		{

		}

		public override void InitNode(PPNode node)
		{									
			NodeInitializerData.EDirectionType t = _data.DType;			
			if (t == NodeInitializerData.EDirectionType.Cone)
			{
				Quaternion locLiftAngle = Quaternion.Euler(0, 0, _data.ConeAngle.GetValue(node.EmitterElapsedTime));
				Quaternion locDirAngle = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
				Quaternion locBaseDir = Quaternion.FromToRotation(Vector3.up, _data.ConeDirection.GetValue(node.EmitterElapsedTime));
				// Up is tilted by the cone angle around z, spun randomly around y, and then turned
				// so that up maps onto the cone direction.
				node.Direction = locBaseDir * locDirAngle * locLiftAngle * Vector3.up;
			}
			else if (t == NodeInitializerData.EDirectionType.Arc)
			{
				// Adds a random yaw within plus or minus half the arc angle, then turns forward
				// onto the arc direction; a 90 degree arc gives -45 to 45.
				Quaternion locLiftAngle = Quaternion.Euler(0, UnityEngine.Random.Range(-_data.ArcAngle.GetValue(node.EmitterElapsedTime) / 2, _data.ArcAngle.GetValue(node.EmitterElapsedTime) / 2), 0);
				Quaternion locBaseDir = Quaternion.FromToRotation(Vector3.forward, _data.ArcDir.GetValue(node.EmitterElapsedTime));
				node.Direction = locBaseDir * locLiftAngle * Vector3.forward;
			}
			else if (t == NodeInitializerData.EDirectionType.Planar)
			{
				node.Direction = _data.PlanarDir.GetValue(node.EmitterElapsedTime);
			}
			else if (t == NodeInitializerData.EDirectionType.Sphere)
			{
				Vector3 locDir = Vector3.up;
				if (node.Layer.SimulationSpace == PPLayer.ESimulationSpace.World)
				{
					locDir = node.Position - node.ClientPos;				
				}
				else {
					locDir = node.Position;
				}
				// A node with a zero offset has nothing to point along, so a random vector is used
				// instead.
				if (locDir == Vector3.zero)
				{
					locDir = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
				}
				node.Direction = locDir;
			}
			else if (t == NodeInitializerData.EDirectionType.Tangent)
			{
				Vector3 locTan = Vector3.up;
				if (node.Layer.SimulationSpace == PPLayer.ESimulationSpace.World)
				{
					locTan = node.Position - node.ClientPos;				
				}
				else {
					locTan = node.Position;
				}
				if (locTan == Vector3.zero)
				{
					locTan = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
				}
				Vector3 locNormal = _data.TangentNormal.GetValue(node.EmitterElapsedTime);				
				// The cross product is perpendicular to both the offset and the configured normal,
				// which gives a tangent around that normal.
				Vector3 locDir = Vector3.Cross(locTan, locNormal);
				node.Direction = locDir.normalized;
			}
			node.DirInheritRotation = _data.DirInheritRotation;
			node.OriDirection = node.Emitter.ClientRot * node.Direction;
			node.DirectionSpeed = _data.DirectionSpeed.GetValue(node.Emitter.ElapsedTime);
		}
	}
}
