/*
 * Sets a node's X and Y scale at spawn and remembers the originals, then changes them on each
 * step. A curve sets the scale to the original times the curve's value for the node, while other
 * types add a per-second rate fixed at rebirth. ScaleUniformly makes Y copy X.
 */
using UnityEngine;
using System;

namespace PP
{	
	public class ScaleInitializer : NodeInitializer
	{
	   public ScaleInitializer(NodeInitializerData data)
			: base(data)
		{
		}

		public override void InitNode(PPNode node)
		{
			node.ScaleX = node.OriScaleX = _data.ScaleX.GetValue(node.EmitterElapsedTime);
			node.ScaleY = node.OriScaleY = _data.ScaleY.GetValue(node.EmitterElapsedTime);		
			if (_data.ScaleUniformly)
			{
				// With uniform scaling Y takes X's value, so the sampled Y is discarded.
				node.ScaleY = node.OriScaleY = node.OriScaleX;
			}
		}
	}
	
	public class ScaleModifier : NodeModifier
	{		
		public ScaleModifier(NodeModifierData data)
			: base(data)
		{		
		}

		public override void OnRebirth(PPNode node)
		{			
			if (_data.ScaleXAdd.Type == DFloat.ETypes.Curve)
			{
				node.ScaleAddX = _data.ScaleXAdd.GetValue(node);
			}
			else {
				node.ScaleAddX = _data.ScaleXAdd.GetValue(node.EmitterElapsedTime);
			}

			if (_data.ScaleYAdd.Type == DFloat.ETypes.Curve)
			{
				node.ScaleAddY = _data.ScaleYAdd.GetValue(node);
			}
			else {
				node.ScaleAddY = _data.ScaleYAdd.GetValue(node.EmitterElapsedTime);
			}
			if (_data.ScaleUniformly)
			{
				node.ScaleAddY = node.ScaleAddX;
			}
		}

		public override void ModifyNode(PPNode node, float deltaTime)
		{		
			float locScaleX = _data.ScaleXAdd.GetValue(node);
			float locScaleY = _data.ScaleYAdd.GetValue(node);
			if (_data.ScaleUniformly)
			{
				locScaleY = locScaleX;
			}

			if (_data.ScaleXAdd.Type == DFloat.ETypes.Curve)
			{
				// Curve mode multiplies the original, so an original of 2 with a curve value of
				// 0.5 gives 1. Rate mode adds, so a rate of 4 over 0.25 s adds 1.
				node.ScaleX = node.OriScaleX * locScaleX;
			}
			else {
				node.ScaleX += node.ScaleAddX * deltaTime;
			}

			if (_data.ScaleUniformly)
			{
				if (_data.ScaleXAdd.Type == DFloat.ETypes.Curve)
				{
					node.ScaleY = node.OriScaleY * locScaleX;
				}
				else {
					// Uniform Y follows X's mode and X's rate.
					node.ScaleY += node.ScaleAddX * deltaTime;
				}
			}
			else {
				if (_data.ScaleYAdd.Type == DFloat.ETypes.Curve)
				{
					node.ScaleY = node.OriScaleY * locScaleY;
				}
				else {
					node.ScaleY += node.ScaleAddY * deltaTime;
				}
			}
		}
	}

}
