/*
 * Temporarily sets all four item storages of the player's home land to the step's value, after
 * saving the real amounts under tutorial temp keys. It queues RemoveUpgradeStone as a restore
 * callback, which writes the saved amounts back and then deletes the keys. Both directions use the
 * same path: build a four-key JSON object, parse it, and pass it to MyHomeLandInfo.BuildStorage.
 * If the current scene is the plunder lobby, the stone counter is then rebuilt.
 */
using UnityEngine;

public class TutoCallback10612 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			AddUpgradeStone
		};
	}

	private void AddUpgradeStone(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		// The saving must happen before BuildStorage overwrites the amounts. For example, with
		// value 50 and 1200 water, water becomes 50 while 1200 stays under the water_item_storage
		// temp key until it is restored.
		cTutorialManager.Instance.SetTemp("water_item_storage", cNewLandManager.Instance.MyHomeLandInfo.waterStorage);
		cTutorialManager.Instance.SetTemp("wood_item_storage", cNewLandManager.Instance.MyHomeLandInfo.woodStorage);
		cTutorialManager.Instance.SetTemp("fire_item_storage", cNewLandManager.Instance.MyHomeLandInfo.fireStorage);
		cTutorialManager.Instance.SetTemp("none_item_storage", cNewLandManager.Instance.MyHomeLandInfo.noneStorage);

		LitJson.JsonWriter writer = new LitJson.JsonWriter();
		
		writer.WriteObjectStart();
		
		writer.WritePropertyName("water_item_storage"); writer.Write(value);
		writer.WritePropertyName("wood_item_storage"); writer.Write(value);
		writer.WritePropertyName("fire_item_storage"); writer.Write(value);
		writer.WritePropertyName("none_item_storage"); writer.Write(value);
		
		writer.WriteObjectEnd();
		
		string jsondata = writer.ToString();
		
		LitJson.JsonData json = LitJson.JsonMapper.ToObject(jsondata);
		cNewLandManager.Instance.MyHomeLandInfo.BuildStorage(json);

		cUIPlunderLobby ui = SceneManager.currentScene as cUIPlunderLobby;
		
		// Outside the plunder lobby the undo is still registered, but there is no counter to
		// rebuild.
		if(ui == null)
		{
			cTutorialCallbackManager.RestoreCallbackList.Add(RemoveUpgradeStone);
			next_tuto_callback.Invoke();
			
			return;
		}
		
		// The counter is rebuilt so that it shows the overwritten storage amounts.
		ui.StrengthenStoneCountInfo.BuildUI();
		
		cTutorialCallbackManager.RestoreCallbackList.Add(RemoveUpgradeStone);
		
		next_tuto_callback.Invoke();
	}
	
	/// <summary>
	/// Maps 1000, 1001 and 1002 to 70001, 70002 and 70003; any other number also gives 70003.
	/// </summary>
	private int getUpgradeStoneItemInfoNo(int lord_info_no)
	{
		switch(lord_info_no)
		{
		case 1000:
			return 70001;
		case 1001:
			return 70002;
		case 1002:
			return 70003;
		}
		
		return 70003;
	}
	
	/// <summary>
	/// This parameterless restore callback reads the four saved amounts, writes them back through
	/// BuildStorage, and only then deletes the temp keys.
	/// </summary>
	private void RemoveUpgradeStone()
	{
		int water_item_storage = cTutorialManager.Instance.GetTemp("water_item_storage");
		int wood_item_storage = cTutorialManager.Instance.GetTemp("wood_item_storage");
		int fire_item_storage = cTutorialManager.Instance.GetTemp("fire_item_storage");
		int none_item_storage = cTutorialManager.Instance.GetTemp("none_item_storage");

		LitJson.JsonWriter writer = new LitJson.JsonWriter();
		
		writer.WriteObjectStart();
		
		writer.WritePropertyName("water_item_storage"); writer.Write(water_item_storage);
		writer.WritePropertyName("wood_item_storage"); writer.Write(wood_item_storage);
		writer.WritePropertyName("fire_item_storage"); writer.Write(fire_item_storage);
		writer.WritePropertyName("none_item_storage"); writer.Write(none_item_storage);
		
		writer.WriteObjectEnd();
		
		string jsondata = writer.ToString();
		
		LitJson.JsonData json = LitJson.JsonMapper.ToObject(jsondata);
		cNewLandManager.Instance.MyHomeLandInfo.BuildStorage(json);

		cTutorialManager.Instance.RemoveTemp("water_item_storage");
		cTutorialManager.Instance.RemoveTemp("wood_item_storage");
		cTutorialManager.Instance.RemoveTemp("fire_item_storage");
		cTutorialManager.Instance.RemoveTemp("none_item_storage");

		// The storage is restored in any scene; the counter is refreshed only in the plunder
		// lobby.
		cUIPlunderLobby ui = SceneManager.currentScene as cUIPlunderLobby;
		
		if(ui == null)
		{
			return;
		}

		ui.StrengthenStoneCountInfo.BuildUI();
	}

}
