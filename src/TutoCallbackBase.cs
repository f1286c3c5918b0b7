/*
 * Holds the step handlers shared by the numbered tutorial classes, and the contract each class
 * must meet: GetCallback returns its handlers in order. Every handler takes the same step values
 * and ends by calling next_tuto_callback. Handlers that need a scene first check that the current
 * scene is a battle field, and otherwise advance at once.
 */
using UnityEngine;

public abstract class TutoCallbackBase {

	/// <summary>
	/// Shared key: handlers registered under it with cDelegateManager run when that key is fired
	/// elsewhere.
	/// </summary>
	public const string TUTORIAL_NEXT_DELEGATE = "tutorial_next_delegate";

	public delegate void TutorialCallbackDelegate();


	protected void LoadLevel(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		SceneChanger.LoadLevel(focus_tag);

		next_tuto_callback();
	}

	protected void SetBattleFieldStageInfo(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cFieldData.mSelectStageNo = value;
		next_tuto_callback();
	}

	protected void ChangeBattleField(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleField battle_field = SceneManager.currentScene as cBattleField;
		if(battle_field == null) {
			next_tuto_callback();
			return;
		}

		// value is a stage number here; its field record supplies the world number passed to
		// selectItem.
		DataFormStage stage = GameData.Instance.mStages.GetStage(value);
		DataFormField field = GameData.Instance.mField.Get(stage.field_info_no);
		battle_field.selectItem(field.worldNo, stage.field_info_no);

		next_tuto_callback();
	}

	protected void AddBattleFieldStageItemTag(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleField battle_field = SceneManager.currentScene as cBattleField;
		if(battle_field == null) {
			next_tuto_callback();
			return;
		}

		c3DMapStageInfoItem stage_info_item = battle_field.GetStageInfoItem(value);
		stage_info_item.mSprFocus.tag = focus_tag;

		next_tuto_callback();
	}

	protected void ScrollBattleField(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleField battle_field = SceneManager.currentScene as cBattleField;
		if(battle_field == null) {
			next_tuto_callback();
			return;
		}

		// The screen is locked for the scroll and unlocked in its completion callback, which is
		// also where the step advances.
		ScreenLock.Instance.LockNothingImage();
		c3DMapStageInfoItem info_item = battle_field.GetStageInfoItem(value);
		battle_field.tryScroll(info_item.mActorPosObject.transform.position, 0.5f,
			delegate ()
			{
				ScreenLock.Instance.UnLock();
				next_tuto_callback();
			}
		);
	}



	public abstract cUITutorial.TutorialCallbackDelegate[] GetCallback();

}
