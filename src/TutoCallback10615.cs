/*
 * Ends the temporary storage override as a regular tutorial step. It clears the restore list,
 * writes the four amounts saved under the tutorial temp keys back through BuildStorage, and
 * deletes those keys. It refreshes the stone counter when the plunder lobby is the current scene.
 */
using UnityEngine;

public class TutoCallback10615 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			RemoveUpgradeStone,
		};
	}

	private void RemoveUpgradeStone(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		// Clearing the list first drops every queued restore callback, including the
		// RemoveUpgradeStone queued by TutoCallback10612. The saved amounts are therefore written
		// back here and not again later.
		cTutorialCallbackManager.RestoreCallbackList.Clear();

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

		
		cUIPlunderLobby ui = SceneManager.currentScene as cUIPlunderLobby;
		
		// Both branches continue to the next step; only the counter refresh depends on the scene.
		if(ui == null)
		{
			next_tuto_callback.Invoke();

			return;
		}
		
		ui.StrengthenStoneCountInfo.BuildUI();

		next_tuto_callback.Invoke();
	}
	
	/// <summary>
	/// Uses the same mapping as in TutoCallback10612: 1000, 1001 and 1002 map to 70001 to 70003,
	/// and anything else maps to 70003.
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
}
