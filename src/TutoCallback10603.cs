/*
 * Builds a fake plunder encounter for a tutorial step without any server call. It writes a JSON
 * description of a target with LitJson and parses it back into JsonData. cNewLandManager then
 * builds the plunder target from it, and the battle type is switched to Plunder. A second JSON
 * object describes a battle result and fills a new cNewLandResultInfo on the same manager. The
 * next tutorial callback runs only after both are stored.
 */
using LitJson;
using UnityEngine;

public class TutoCallback10603 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			MakeTutorialNewLandSearchList
		};
	}

	/// <summary>
	/// Only next_tuto_callback is used; the other tutorial parameters are ignored, so every run
	/// produces the same fixed target and result.
	/// </summary>
	private void MakeTutorialNewLandSearchList(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		// The target is written as JSON text and parsed back below, so each property name written
		// here becomes a key of the JsonData given to BuildPlunderTargetInfo.
		JsonWriter writer = new LitJson.JsonWriter();
		
		writer.WriteObjectStart();
		
		writer.WritePropertyName("priority_left_sec"); writer.Write(999999999);
		// The same fixed string is used for both the target nickname and the guild name.
		writer.WritePropertyName("target_user_nickname"); writer.Write("약탈튜토리얼");
		writer.WritePropertyName("target_user_level"); writer.Write(1);
		writer.WritePropertyName("target_guild_icon"); writer.Write(0);
		writer.WritePropertyName("target_guild_name"); writer.Write("약탈튜토리얼");
		
		writer.WritePropertyName("home_land_level"); writer.Write(1);
		writer.WritePropertyName("mining_plus_level"); writer.Write(0);
		writer.WritePropertyName("storage_plus_level"); writer.Write(0);
		writer.WritePropertyName("defense_plus_level"); writer.Write(0);
		writer.WritePropertyName("hp_plus_level"); writer.Write(0);
		writer.WritePropertyName("attack_plus_level"); writer.Write(0);
		
		// Gold storage is 10000 and each of the four item storages is 1000.
		writer.WritePropertyName("gold_storage"); writer.Write(10000);
		writer.WritePropertyName("water_item_storage"); writer.Write(1000);
		writer.WritePropertyName("wood_item_storage"); writer.Write(1000);
		writer.WritePropertyName("fire_item_storage"); writer.Write(1000);
		writer.WritePropertyName("none_item_storage"); writer.Write(1000);
		
		// land_list holds exactly one land object.
		writer.WritePropertyName("land_list");
		writer.WriteArrayStart();
		{
			writer.WriteObjectStart();
			
			writer.WritePropertyName("land_type"); writer.Write(2);
			writer.WritePropertyName("land_name"); writer.Write("튜토리얼영토");
			writer.WritePropertyName("past_mining_minutes"); writer.Write(1);
			writer.WritePropertyName("mining_gold_cnt_by_min"); writer.Write(1);
			writer.WritePropertyName("mining_item_info_no"); writer.Write(1);
			writer.WritePropertyName("mining_item_cnt_by_min"); writer.Write(1);
			
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
		
		
		writer.WritePropertyName("posting_mercenary_list");
		writer.WriteArrayStart();
		{
			// Slot n gets heroinfono[n], so slots 0 to 4 hold 300001 to 300005. is_leader is 1
			// only when n == 2, which makes 300003 in slot 2 the leader.
			int[] heroinfono = { 300001, 300002, 300003, 300004, 300005 };
			for (int n = 0; n < heroinfono.Length; n++)
			{
				writer.WriteObjectStart();
				
				writer.WritePropertyName("mercenary_info_no"); writer.Write(heroinfono[n]);
				writer.WritePropertyName("slot_no"); writer.Write(n);
				writer.WritePropertyName("is_leader"); writer.Write(n == 2 ? 1 : 0);
				
				writer.WritePropertyName("level"); writer.Write(5);
				writer.WritePropertyName("strengthen"); writer.Write(0);
				writer.WritePropertyName("limit_break_count"); writer.Write(0);
				
				// Every equipment and socket field is 0 for each of the five mercenaries, and all
				// four skills are level 1 with 0 exp.
				writer.WritePropertyName("equip_no1"); writer.Write(0);
				writer.WritePropertyName("equip_info_no1"); writer.Write(0);
				writer.WritePropertyName("equip_enchant_cnt1"); writer.Write(0);
				writer.WritePropertyName("equip_bonus_point1"); writer.Write(0);
				writer.WritePropertyName("item_socket_cnt1"); writer.Write(0);
				writer.WritePropertyName("item_info_no_1_1"); writer.Write(0);
				writer.WritePropertyName("item_info_no_1_2"); writer.Write(0);
				
				writer.WritePropertyName("equip_no2"); writer.Write(0);
				writer.WritePropertyName("equip_info_no2"); writer.Write(0);
				writer.WritePropertyName("equip_enchant_cnt2"); writer.Write(0);
				writer.WritePropertyName("equip_bonus_point2"); writer.Write(0);
				writer.WritePropertyName("item_socket_cnt2"); writer.Write(0);
				writer.WritePropertyName("item_info_no_2_1"); writer.Write(0);
				writer.WritePropertyName("item_info_no_2_2"); writer.Write(0);
				
				writer.WritePropertyName("skill_1_level"); writer.Write(1);
				writer.WritePropertyName("skill_1_exp"); writer.Write(0);
				writer.WritePropertyName("skill_2_level"); writer.Write(1);
				writer.WritePropertyName("skill_2_exp"); writer.Write(0);
				writer.WritePropertyName("skill_3_level"); writer.Write(1);
				writer.WritePropertyName("skill_3_exp"); writer.Write(0);
				writer.WritePropertyName("skill_4_level"); writer.Write(1);
				writer.WritePropertyName("skill_4_exp"); writer.Write(0);
				
				
				writer.WriteObjectEnd();
			}
		}
		writer.WriteArrayEnd();
		
		
		
		// The empty braces leave both talent_list and hire_soldier_list as empty arrays.
		writer.WritePropertyName("talent_list");
		writer.WriteArrayStart();
		{

		}
		writer.WriteArrayEnd();
		
		writer.WritePropertyName("hire_soldier_list");
		writer.WriteArrayStart();
		{
			
		}
		writer.WriteArrayEnd();
		
		writer.WriteObjectEnd();
		
		// ToString returns the text written so far, which at this point is the complete root
		// object.
		string jsondata = writer.ToString();
		
		LitJson.JsonData json = LitJson.JsonMapper.ToObject(jsondata);
		// The target info is built before the battle type is set to Plunder; both are kept on the
		// cNewLandManager singleton.
		cNewLandManager.Instance.BuildPlunderTargetInfo(json);
		cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Plunder);

		// A new writer starts the second document, because the first writer's root object is
		// already closed.
		writer = new LitJson.JsonWriter();
		
		writer.WriteObjectStart();
		
		writer.WritePropertyName("result_type"); writer.Write(30);
		
		writer.WritePropertyName("plunder_gold_amount"); writer.Write(0);
		
		// Gold is 0 and each of the four item kinds is 600; ax_reward_cnt below is 3.
		writer.WritePropertyName("plunder_water_item_amount"); writer.Write(600);
		writer.WritePropertyName("plunder_wood_item_amount"); writer.Write(600);
		writer.WritePropertyName("plunder_fire_item_amount"); writer.Write(600);
		writer.WritePropertyName("plunder_none_item_amount"); writer.Write(600);
		
		writer.WritePropertyName("ax_reward_cnt"); writer.Write(3);
		
		// These two fields copy the player's current values instead of fixed ones. NewLandMyInfo
		// and its m_baseInfo must exist at this point.
		writer.WritePropertyName("level_up_point"); writer.Write(cNewLandManager.Instance.NewLandMyInfo.level_up_point);
		writer.WritePropertyName("home_land_level"); writer.Write(cNewLandManager.Instance.NewLandMyInfo.m_baseInfo.home_land_level);
		
		writer.WriteObjectEnd();
		
		jsondata = writer.ToString();
		json = LitJson.JsonMapper.ToObject(jsondata);
		// A new cNewLandResultInfo replaces whatever mResultInfo held before, and then Build fills
		// it from the parsed result.
		cNewLandManager.Instance.mResultInfo = new cNewLandResultInfo();
		cNewLandManager.Instance.mResultInfo.Build(json);

		// This is invoked only after the target, the battle type and the result are all set, so
		// the next step can read them.
		next_tuto_callback.Invoke();
	}
}
