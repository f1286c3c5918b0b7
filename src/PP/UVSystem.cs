/*
 * Sets and animates the texture region each node draws. The initializer either copies a fixed UV
 * rectangle or cuts the UV area into an XTile by YTile grid and picks a frame at spawn. The
 * modifier then picks grid frames from a curve or by time, scrolls the rectangle, or grows it
 * around its centre. Both keep OriUVStart and OriUVDimension, so curve-driven changes are offsets
 * from the spawn values.
 */
using UnityEngine;
using System;

namespace PP
{	
	public class UVInitializer : NodeInitializer
	{
		PPUVAnimation _anim;

		public UVInitializer(NodeInitializerData data) : base(data)
		{
			if (_data.UVBuildFrames)
			{
				// Each frame's size is the full UV area divided by the tile counts. A 1 by 1 area
				// with 4 by 2 tiles gives frames of 0.25 by 0.5, and 8 frames are built.
				float locWidth = _data.UVDimensions.x / _data.XTile;
				float locHeight = _data.UVDimensions.y / _data.YTile;
				Vector2 locDefaultDimension = new Vector2(locWidth, locHeight);
				_anim = new PPUVAnimation();
				_anim.BuildUVAnim(_data.UVStart, locDefaultDimension, _data.XTile, _data.YTile, _data.XTile * _data.YTile);
			}
		}

		public override void InitNode(PPNode node)
		{			
			if (_data.UVBuildFrames)
			{
				// The frame index is the sampled value cut toward zero, so 2.9 picks frame 2.
				int locIndex = (int)_data.UVFrame.GetValue(node.EmitterElapsedTime);
				Vector2 locOutStart = Vector2.zero;
				Vector2 locOutDimension = Vector2.one;
				_anim.GetFrame(locIndex, ref locOutStart, ref locOutDimension);
				node.OriUVStart = node.UVStart = locOutStart;
				node.OriUVDimension = node.UVDimension = locOutDimension;
			}
			else {
				node.OriUVStart = node.UVStart = _data.UVStart;
				node.OriUVDimension = node.UVDimension = _data.UVDimensions;
			}
		}
	}
	
	public class UVModifier : NodeModifier
	{
		protected PPUVAnimation _anim;

		public UVModifier(NodeModifierData data) : base(data)
		{			
			// The frame grid is built only for the two modes that pick frames, so _anim stays null
			// for scroll and scale.
			if ((_data.UVChangeType == NodeModifierData.EUVChangeType.Animation) || (_data.UVChangeType == NodeModifierData.EUVChangeType.TextureSheet))
			{
				_anim = new PPUVAnimation();
				float locWidth = _data.UVDimensions.x / _data.XTile;
				float locHeight = _data.UVDimensions.y / _data.YTile;
				Vector2 locDefaultDimension = new Vector2(locWidth, locHeight);
				_anim.BuildUVAnim(_data.UVStart, locDefaultDimension, _data.XTile, _data.YTile, _data.XTile * _data.YTile);
			}
		}

		public override void  ModifyNode(PPNode node, float deltaTime)	
		{		
			if (_data.UVChangeType == NodeModifierData.EUVChangeType.TextureSheet)
			{
				int locIndex = (int)_data.UVFrame.GetValue(node);
				Vector2 locOutStart = Vector2.zero;
				Vector2 locOutDimension = Vector2.one;
				_anim.GetFrame(locIndex, ref locOutStart, ref locOutDimension);
				node.UVStart = locOutStart;
				node.UVDimension = locOutDimension;
			}
			else if (_data.UVChangeType == NodeModifierData.EUVChangeType.Animation)
			{
				Vector2 locOutStart = Vector2.zero;
				Vector2 locOutDimension = Vector2.one;
				// A negative loop time makes the animation span the node's whole life; otherwise
				// the given loop time is used.
				float locTimeScale = (_data.UVLoopTime < 0) ? node.Life : _data.UVLoopTime;
				_anim.GetFrameByTime(node.ElapsedTime, locTimeScale, ref locOutStart, ref locOutDimension);
				node.UVStart = locOutStart;
				node.UVDimension = locOutDimension;
			}
			else if (_data.UVChangeType == NodeModifierData.EUVChangeType.Scroll)
			{
				// Constant and random-constant speeds are rates added per second. Other types,
				// such as curves, give an absolute offset from the spawn UV start.
				if ((_data.UVScrollXSpeed.Type == DFloat.ETypes.Constant) || (_data.UVScrollXSpeed.Type == DFloat.ETypes.RandomBetweenTwoConstants))
				{
					node.UVStart.x += _data.UVScrollXSpeed.GetValue(node) * deltaTime;
				}
				else {
					node.UVStart.x = node.OriUVStart.x + _data.UVScrollXSpeed.GetValue(node);
				}

				if ((_data.UVScrollYSpeed.Type == DFloat.ETypes.Constant) || (_data.UVScrollYSpeed.Type == DFloat.ETypes.RandomBetweenTwoConstants))
				{
					node.UVStart.y += _data.UVScrollYSpeed.GetValue(node) * deltaTime;
				}
				else {
					node.UVStart.y = node.OriUVStart.y + _data.UVScrollYSpeed.GetValue(node);
				}
			}
			else if (_data.UVChangeType == NodeModifierData.EUVChangeType.Scale)
			{
				if ((_data.UVScaleXSpeed.Type == DFloat.ETypes.Constant) || (_data.UVScaleXSpeed.Type == DFloat.ETypes.RandomBetweenTwoConstants))
				{
					// Moving the start back by a change s while widening by 2s grows the rectangle
					// evenly on both sides. Start 0.25 and width 0.5 with s of 0.1 become 0.15 and
					// 0.7, keeping the centre at 0.5.
					node.UVStart.x -= _data.UVScaleXSpeed.GetValue(node) * deltaTime;					
					node.UVDimension.x += 2*_data.UVScaleXSpeed.GetValue(node) * deltaTime;
				}
				else {
					node.UVStart.x = node.OriUVStart.x - _data.UVScaleXSpeed.GetValue(node);
					node.UVDimension.x = node.OriUVDimension.x + 2 * _data.UVScaleXSpeed.GetValue(node);
				}

				if ((_data.UVScaleYSpeed.Type == DFloat.ETypes.Constant) || (_data.UVScaleYSpeed.Type == DFloat.ETypes.RandomBetweenTwoConstants))
				{
					node.UVStart.y -= _data.UVScaleYSpeed.GetValue(node) * deltaTime;
					node.UVDimension.y += 2 * _data.UVScaleYSpeed.GetValue(node) * deltaTime;
				}
				else {
					node.UVStart.y = node.OriUVStart.y - _data.UVScaleYSpeed.GetValue(node);
					node.UVDimension.y = node.OriUVDimension.y + 2 * _data.UVScaleYSpeed.GetValue(node);
				}
			}
		}
	}
}
