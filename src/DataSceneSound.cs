/*
 * Keeps one scene-sound row per scene name. Add refuses a name already present, Get returns null
 * for an unknown name, and Format discards all rows.
 */
using System.Collections.Generic;

public class DataSceneSound
{
	private Dictionary<string, DataFormSceneSound> list = new Dictionary<string, DataFormSceneSound>();

	public bool Add(DataFormSceneSound form)
	{
		if (this.list.ContainsKey(form.scene_name))
		{
			return false;
		}
		this.list.Add(form.scene_name, form);
		return true;
	}

	public DataFormSceneSound Get(string scene_name)
	{
		if (!this.list.ContainsKey(scene_name))
		{
			return null;
		}
		return this.list[scene_name];
	}

	public void Format()
	{
		this.list = new Dictionary<string, DataFormSceneSound>();
	}
}
