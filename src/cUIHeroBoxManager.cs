/*
 * Lays out one cUIHeroBox per non-NPC hero in a horizontal row and passes battle-wide events on to
 * them. It observes the user team, the battle core and the skill manager. Reservation,
 * cancellation and global cooldown events go to every box. After each reservation change, add or
 * remove, each box receives its queue position from the skill manager's reserve list. Boxes are
 * ordered by descending hero position index and placed leftward at cellWidth spacing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cUIHeroBoxManager : MonoBehaviour, IObserver {
	public GameObject HeroBoxPrefab;
	public float cellWidth = 100f;
	public float cellHeight = 100f;
	private List<cUIHeroBox> mHeroBoxList = new List<cUIHeroBox>();

	private bool mIsTagSelectHero;
	public bool IsTagSelectHero {
		get { return mIsTagSelectHero; }
		set { mIsTagSelectHero = value; }
	}

	private void Awake() {
		// Registers only if a battle controller exists at Awake; otherwise this manager receives
		// no events.
		cBattleView battleView = cBattleView.ViewInstance;
		if (battleView != null && battleView.BattleController != null) {
			battleView.BattleController.Core.UserTeam.AddObserver(this);
			battleView.BattleController.Core.AddObserver(this);
			battleView.BattleController.SkillManager.AddObserver(this);
		}
	}

	#region Init
	public void SetData(List<cHeroInfo> heroList) {
		// Runs backwards and skips NPCs; the order of adding does not matter because the list is
		// sorted afterwards.
		for (int i = heroList.Count - 1; i >= 0; i-- ) {
			if (heroList[i].IsNPC == true) {
				continue;
			}
			GameObject hero_box_object = NGUITools.AddChild(gameObject, HeroBoxPrefab);
			// In GlobalRaid the boxes start hidden until ShowHeroBox is called.
			if ((GlobalData.Instance.CoreType == ECoreType.GlobalRaid)) {
				hero_box_object.SetActive(false);
			} else {
				hero_box_object.SetActive(true);
			}

			cUIHeroBox hero_box = hero_box_object.GetComponent<cUIHeroBox>();
			hero_box.HeroBoxManager = this;
			hero_box.SetHero(heroList[i]);
			mHeroBoxList.Add(hero_box);
		}

		mHeroBoxList.Sort(HeroBoxSortCallback);
		Sort(true);
		UpdateSkillQueue();
	}

	public void ShowHeroBox() {
		for (int i = 0; i < mHeroBoxList.Count; i++) {
			mHeroBoxList[i].gameObject.SetActive(true);
		}
	}
	#endregion

	/// <summary>
	/// Descending by position index: y's index is compared against x's, so the highest index comes
	/// first and sits at x = 0.
	/// </summary>
	private int HeroBoxSortCallback(cUIHeroBox x, cUIHeroBox y) {
		int left = LocalDefine.GetHeroPositionIndex(x.Hero.position.x, x.Hero.position.y);
		return LocalDefine.GetHeroPositionIndex(y.Hero.position.x, y.Hero.position.y).CompareTo(left);
	}

	private void Sort(bool immediately) {
		// sort
		Vector3 position = Vector3.zero;
		// Each box sits one cellWidth left of the previous one: with 100 the positions are 0,
		// -100, -200. Without immediately, they tween there over 0.2 s.
		for (int i = 0; i < mHeroBoxList.Count; i++) {
			if (immediately == true) {
				mHeroBoxList[i].transform.localPosition = position;
			} else {
				TweenPosition.Begin(mHeroBoxList[i].gameObject, 0.2f, position);
			}

			position.x -= cellWidth;
		}
	}

	public void ClearHeroBox() {
		for (int i = 0; i < mHeroBoxList.Count; i++) {
			DestroyImmediate(mHeroBoxList[i].gameObject);
		}
		mHeroBoxList.Clear();
	}

	public cUIHeroBox AddHeroBox(cHeroInfo hero) {
		GameObject hero_box_object = NGUITools.AddChild(gameObject, HeroBoxPrefab);
		hero_box_object.SetActive(true);
		cUIHeroBox hero_box = hero_box_object.GetComponent<cUIHeroBox>();
		hero_box.HeroBoxManager = this;
		hero_box.SetHero(hero);
		mHeroBoxList.Add(hero_box);

		mHeroBoxList.Sort(HeroBoxSortCallback);
		int index = GetBoxIndex(hero_box);
		// The new box is placed directly at its slot, so the tween only moves the boxes that
		// shift.
		hero_box.transform.localPosition = new Vector3(-cellWidth * index, 0, 0);

		Sort(false);
		UpdateSkillQueue();

		return hero_box;
	}

	public void RemoveHeroBox(cHeroInfo hero, bool sort_immediately = false) {
		if (hero == null) {
			return;
		}

		cUIHeroBox hero_box = GetHeroBox(hero);
		if (hero_box == null) {
			return;
		}

		DestroyImmediate(hero_box.gameObject);
		mHeroBoxList.Remove(hero_box);
		Sort(sort_immediately);
		UpdateSkillQueue();
	}

	private int GetBoxIndex(cUIHeroBox hero_box) {
		for (int i = 0; i < mHeroBoxList.Count; i++) {
			if (mHeroBoxList[i] == hero_box) {
				return i;
			}
		}
		// An unknown box gives index 0.
		return 0;
	}

	public cUIHeroBox GetHeroBox(cHeroInfo hero) {
		for (int i = 0; i < mHeroBoxList.Count; i++) {
			if (mHeroBoxList[i].Hero == hero) {
				return mHeroBoxList[i];
			}
		}

		return null;
	}

	public List<cUIHeroBox> GetHeroBoxList() {
		return mHeroBoxList;
	}

	// Observer
	public void UpdateSubject(cSubjectParam param) {
		if (param is cSkillReserve) {
			UpdateSkillReserveParam(param as cSkillReserve);
		} if (param is cSkillReserveCancel) {
			UpdateSkillReserveCancelParam(param as cSkillReserveCancel);
		} else if (param is cGlobalCooltime) {
			UpdateGlobalCooltime(param as cGlobalCooltime);
		} else if (param is cUITutoBurstGain) {
			UpdateTutoBurstGain(param as cUITutoBurstGain);
		}
	}

	private void UpdateSkillReserveParam(cSkillReserve param) {
		// Reservations from the enemy team are ignored.
		if (param.IsUserTeam == false) {
			return;
		}

		for (int i = 0; i < mHeroBoxList.Count; i++) {
			mHeroBoxList[i].UpdateSkillReserve(param.Hero, param.Skill);
		}
		UpdateSkillQueue();
	}

	private void UpdateSkillQueue() {
		cBattleView battle_view = cBattleView.ViewInstance;

		if (battle_view == null) {
			return;
		}

		List<cSkillReserve> skill_list = battle_view.BattleController.SkillManager.GetSkillReserveList();
		for (int i = 0; i < mHeroBoxList.Count; i++) {
			// The queue is the Queue of the first matching reserve entry, or -1 if there is none,
			// which SetReserveQueue ignores.
			int queue = GetReserveQueue(skill_list, mHeroBoxList[i].Hero);
			mHeroBoxList[i].SetReserveQueue(queue);
		}
	}

	private int GetReserveQueue(List<cSkillReserve> list, cHeroInfo hero) {
		for (int i = 0; i < list.Count; i++) {
			if (list[i].Hero == hero) {
				return list[i].Queue;
			}
		}
		return -1;
	}

	private void UpdateSkillReserveCancelParam(cSkillReserveCancel param) {
		if (param.IsUserTeam == false) {
			return;
		}

		for (int i = 0; i < mHeroBoxList.Count; i++) {
			mHeroBoxList[i].UpdateSkillReserveCancel(param.Hero, param.IsCancelByTeam);
		}
		UpdateSkillQueue();
	}

	private void UpdateGlobalCooltime(cGlobalCooltime param) {
		if ((param.Team.IsUserTeam == false)) {
			return;
		}

		// Remaining seconds over the total cooldown, clamped at 0: Last 12.0, ElapseTime 10.5 and
		// Cooltime 3 give 1.5 / 3 = 0.5.
		float last = param.Last - cBattleTimer.ElapseTime; 
		float value = Mathf.Max(0f, (last) / param.Cooltime);

		for (int i = 0; i < mHeroBoxList.Count; i++) {
			mHeroBoxList[i].UpdateGlobalCooltime(value);
		}
	}

	private void UpdateTutoBurstGain(cUITutoBurstGain param) {
		// Only a gain reaches the first box.
		if (param.IsGain == false) {
			return;
		}

		mHeroBoxList[0].UpdateTutoBurstGain();
	}
}
