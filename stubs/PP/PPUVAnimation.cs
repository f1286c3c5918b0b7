// PP's UV frame table: a grid of texture cells, read by index or by time.
using System.Collections.Generic;
using UnityEngine;

namespace PP
{
	public class PPUVAnimation
	{
		private readonly List<Vector2> _frameStarts = new List<Vector2>();
		private Vector2 _frameDimension;

		/// <summary>
		/// Frames run left to right, top row first.
		/// </summary>
		public void BuildUVAnim(Vector2 start, Vector2 cellDimension, int xTile, int yTile, int frameCount)
		{
			_frameStarts.Clear();
			_frameDimension = cellDimension;
			for (int i = 0; i < frameCount; i++)
			{
				int column = i % xTile;
				int row = i / xTile;
				_frameStarts.Add(new Vector2(start.x + column * cellDimension.x, start.y + (yTile - 1 - row) * cellDimension.y));
			}
		}

		/// <summary>
		/// An index past either end wraps around.
		/// </summary>
		public void GetFrame(int index, ref Vector2 start, ref Vector2 dimension)
		{
			int count = _frameStarts.Count;
			if (count == 0)
				return;
			index = ((index % count) + count) % count;
			start = _frameStarts[index];
			dimension = _frameDimension;
		}

		/// <summary>
		/// One pass over all frames takes loopTime seconds, then it repeats.
		/// </summary>
		public void GetFrameByTime(float time, float loopTime, ref Vector2 start, ref Vector2 dimension)
		{
			int index = loopTime > 0f ? (int)(Mathf.Repeat(time, loopTime) / loopTime * _frameStarts.Count) : 0;
			GetFrame(index, ref start, ref dimension);
		}
	}
}
