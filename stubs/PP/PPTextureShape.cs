// PP's texture shape: the opaque pixels of a texture, laid on the effect's XY plane, as emit or gravity points.
using System.Collections.Generic;
using UnityEngine;

namespace PP
{
	public class PPTextureShape
	{
		public Texture2D Texture;
		public float PixelSize = 0.01f;
		public float AlphaThreshold = 0.5f;

		private readonly List<Vector3> _points = new List<Vector3>();
		private PhantomParticle _owner;

		public void Initialize(PhantomParticle owner)
		{
			_owner = owner;
			_points.Clear();
			if (Texture == null)
				return;
			for (int y = 0; y < Texture.height; y++)
			{
				for (int x = 0; x < Texture.width; x++)
				{
					if (Texture.GetPixel(x, y).a >= AlphaThreshold)
						_points.Add(new Vector3((x - Texture.width / 2f) * PixelSize, (y - Texture.height / 2f) * PixelSize, 0f));
				}
			}
		}

		/// <summary>
		/// World position of point index (wrapping), or of a random point for a negative index.
		/// </summary>
		public Vector3 GetEmitPos(int index)
		{
			Vector3 origin = _owner != null ? _owner.transform.position : Vector3.zero;
			if (_points.Count == 0)
				return origin;
			int i = index < 0 ? Random.Range(0, _points.Count) : index % _points.Count;
			return origin + _points[i];
		}
	}
}
