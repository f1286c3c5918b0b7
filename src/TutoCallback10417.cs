/*
 * Tutorial 10417 drives a lord command in battle. First it fills the fury gauge to its maximum and
 * hides the first command's cooldown display. Then it builds the command chosen by the step value
 * from the user's active command set and runs it as a coroutine on the battle view. Each handler
 * advances at once when there is no battle view or no controller.
 */
using UnityEngine;

public class TutoCallback10417 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(SetFuryGauge)
				 //1
				, new cUITutorial.TutorialCallbackDelegate(RunCommand)
			};

		return callback_list;
	}

	private void SetFuryGauge(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleView view = cBattleView.ViewInstance;

		if(view == null || view.BattleController == null) {
			next_tuto_callback();
			return;
		}

		view.BattleController.CommandManager.GetFuryPoint(cCommandManager.MAX_FURY_VALUE);
		view.BattleUI.UICommand.Commands[0].Cooltime.gameObject.SetActive(false);

		next_tuto_callback();
	}


	private void RunCommand(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleView view = cBattleView.ViewInstance;

		if(view == null || view.BattleController == null) {
			next_tuto_callback();
			return;
		}

		cUserInfo user_info = GlobalData.Instance.UserInfo;
		// value indexes the command set currently selected by CommandSetNo; the id found there is
		// looked up in the command data.
		DataFormCommand command_info = cDataUtil.GetCommand(user_info.mCommandSkill[user_info.CommandSetNo][value]);
		cBattleCoreBase core = view.BattleController.Core;
		cCommandDataBase command_data = new cCommandDataLord(0, command_info);

		cBattleCommandLordCommand command = new cBattleCommandLordCommand(core, command_data);
		command.mUseHeroSelectorTimeLimit = false;
		// When the command finishes, the first user command in the manager is cancelled before the
		// tutorial advances.
		command.OnFinished = () => {
			core.BattleController.CommandManager.CancelCommand(core.BattleController.CommandManager.UserCommandList[0]);
			next_tuto_callback();
		};
		view.StartCoroutine(command.Run());
	}

	private void AddSelectIconTag(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleView view = cBattleView.ViewInstance;

		if(view == null || view.BattleController == null) {
			next_tuto_callback();
			return;
		}

		// value is a 0-based sequence here. When no enemy stands there, sequences 0 to 4 are tried
		// in order and the first hero found is taken.
		Point2D position = LocalDefine.GetHeroPositionBySequence(value);
		cHeroInfo hero_info = view.BattleController.Core.EnemyTeam.GetHero(position.x, position.y);
		if(hero_info == null) {
			for(int it = 0; it < 5; ++it) {
				position = LocalDefine.GetHeroPositionBySequence(it);
				hero_info = view.BattleController.Core.EnemyTeam.GetHero(position.x, position.y);
				if(hero_info != null) {
					break;
				}
			}
		}

		GameObject select_icon = view.BattleController.HeroSelector.GetSelectIcon(hero_info);

		// If no icon exists for the hero, the tag is skipped and the step still advances.
		if(select_icon == null) {
			next_tuto_callback();
			return;
		}

		cUIFocusSelect focus_select = select_icon.GetComponent<cUIFocusSelect>();
		focus_select.TagWidget.tag = focus_tag;



		next_tuto_callback();
	}
}
