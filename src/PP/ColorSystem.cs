/*
 * Sets a node's start color at spawn and keeps a copy in OriColor. Each update tints that original
 * by a color sampled at the node's age, so the tints never stack up.
 */
using UnityEngine;
using System;

namespace PP
{
	[Serializable]
	public class ColorInitializer : NodeInitializer
	{
		public ColorInitializer(NodeInitializerData data) : base(data) {

		}

		public override void InitNode (PPNode node)
		{
			node.OriColor = node.Color = _data.StartColor.GetValue(node.EmitterElapsedTime);				
		}
	}

	
	public class ColorModifier : NodeModifier
	{		
		public ColorModifier(NodeModifierData data) : base(data) {

		}

		public override void ModifyNode (PPNode node, float deltaTime)
		{
			node.Color = node.OriColor * _data.ColorAdd.GetValue(node.ElapsedTime, node);
		}	
	}
}
