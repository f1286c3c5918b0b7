// Camera moves played with hero animation clips, keyed by motion_camera_info_no.
using System.Collections.Generic;

public class DataMotionCamera : IZenreroData
{
	private Dictionary<int, DataFormMotionCamera> mList = new Dictionary<int, DataFormMotionCamera>();

	public bool Add(DataFormMotionCamera form)
	{
		if (mList.ContainsKey(form.motion_camera_info_no)) return false;

		mList.Add(form.motion_camera_info_no, form);
		return true;
	}

	/// <summary>
	/// The camera move of one hero's clip, or null when the clip has none.
	/// </summary>
	public DataFormMotionCamera Get(int hero_info_no, string clip_name)
	{
		foreach (KeyValuePair<int, DataFormMotionCamera> pair in mList)
		{
			if (pair.Value.hero_info_no == hero_info_no && pair.Value.clip_name == clip_name) return pair.Value;
		}
		return null;
	}

	public void Format()
	{
		mList = new Dictionary<int, DataFormMotionCamera>();
	}
}
