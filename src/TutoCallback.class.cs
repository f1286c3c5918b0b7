/*
 * Scripts tutorial 101 as an ordered list of step handlers, each receiving a step's values and a
 * continuation. It loads the battle scene in raid-tutorial mode, then twice shows the battle UI,
 * tops up one hero and tags its box, forces that hero's skill, and hides the UI again, before
 * ending on a named scene. Every handler finishes by calling next_tuto_callback, either at once or
 * later from an event or a coroutine, which is how the sequence moves on.
 */
using UnityEngine;

public class TutoCallback101 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		// Index 0 loads the battle; indices 1 to 4 and 5 to 8 are the same show, tag, cast and
		// hide cycle run twice; index 9 leaves for the cut scene.
		cUITutorial.TutorialCallbackDelegate[] callback_list = new cUITutorial.TutorialCallbackDelegate[]{
			//0
			new cUITutorial.TutorialCallbackDelegate(TutoriaRaidSceneLoad)

			, new cUITutorial.TutorialCallbackDelegate(ShowBattleUI)
			, new cUITutorial.TutorialCallbackDelegate(AddTag)
			, new cUITutorial.TutorialCallbackDelegate(UseSkill)
			, new cUITutorial.TutorialCallbackDelegate(HideBattleUI)
			, new cUITutorial.TutorialCallbackDelegate(ShowBattleUI)
			, new cUITutorial.TutorialCallbackDelegate(AddTag)
			, new cUITutorial.TutorialCallbackDelegate(UseSkill)
			, new cUITutorial.TutorialCallbackDelegate(HideBattleUI)

			, new cUITutorial.TutorialCallbackDelegate(LoadLevelCutScene)
		};

		return callback_list;
	}

	private void TutoriaRaidSceneLoad(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		// The handler is registered under the shared key before the load starts. It runs when that
		// key is fired, not when this method runs: it hides the battle UI, plays a sound, preloads
		// the topmost tutorial if there is one, and only then advances.
		cDelegateManager.Instance.AddDelegate(
			TUTORIAL_NEXT_DELEGATE,
			delegate(object[] param)
			{
				cBattleView view = cBattleView.ViewInstance;
				if(view.BattleUI != null) {
					view.BattleUI.UIRootObject.SetActive(false);
				}
				
				ESoundManager.Instance.Play(-100);

				cUITutorial tutorial = cUITutorial.GetTopInstance();
				if (tutorial != null)
				{
					tutorial.PreLoad();
				}
				next_tuto_callback();
			}
		);
		cFader.restoreColor();
		GlobalData.Instance.CoreType = ECoreType.TutorialBattleRaid;

		SceneChanger.LoadLevelPPL("BattleNormal");
	}

	private void AddTag(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		// value is 1-based here: a value of 1 asks for sequence 0.
		Point2D position = LocalDefine.GetHeroPositionBySequence(value - 1);
		cBattleView view = cBattleView.ViewInstance;

		cTeamInfo team = view.BattleController.Core.UserTeam;
		cHeroInfo hero_info = team.GetHero(position.x, position.y);
		hero_info.status.SetBP(hero_info.status.MAX_BP);
		hero_info.status.SP = hero_info.status.MAX_SP;
		cUIHeroBox hero_bon_ui = view.BattleUI.HeroBoxManager.GetHeroBox(hero_info);
		hero_bon_ui.HeroBoxBG.tag = focus_tag;
		next_tuto_callback();
	}

	private void UseSkill(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleView view = cBattleView.ViewInstance;
		cBattleController controller = GlobalData.Instance.BattleController;
		Point2D position = LocalDefine.GetHeroPositionBySequence(value - 1);
		cHeroInfo hero_info = view.BattleController.Core.UserTeam.GetHero(position.x, position.y);
		// focus_tag carries the skill id as a decimal string in this step; int.Parse throws on
		// anything else.
		int skill_id = int.Parse(focus_tag);
		cBattleCommandTutorialSkill command = new cBattleCommandTutorialSkill(controller.Core, hero_info, hero_info.skillManager.GetActiveSkill(skill_id), focus_type);
		// The step advances only once the command's coroutine reports that it has finished.
		command.OnFinished = () => {
			next_tuto_callback();
		};
		view.StartCoroutine(command.Run());
	}

	private void ShowBattleUI(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleView view = cBattleView.ViewInstance;
		if(view.BattleUI != null) {
			view.BattleUI.UIRootObject.SetActive(true);
		}
		next_tuto_callback();
	}

	private void HideBattleUI(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cBattleView view = cBattleView.ViewInstance;
		if(view.BattleUI != null) {
			view.BattleUI.UIRootObject.SetActive(false);
		}
		next_tuto_callback();
	}

	protected void LoadLevelCutScene(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cFader.setColor(cFader.EFadeColor.White);
		cFader.FadeOut(0.5f);
		// Button events are switched back on, and the next step is called right after the load is
		// requested, without waiting for the load to finish.
		UIButtonMessage.IgnoreAllEvent = false;
		SceneChanger.LoadLevel(focus_tag);

		next_tuto_callback();
	}

}
