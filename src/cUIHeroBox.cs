/*
 * Displays one hero's battle portrait box and keeps it in step with that hero by observing it.
 * Changes to HP, BP, level, death, revival, skill use and skill availability arrive through
 * UpdateSubject, and each is routed to a handler that drives the box's sliders, sprites and
 * effects. The burst display cycles through the BurstAni objects: an intro and then a repeating
 * animation when BP is full, a reserved marker when the slot 2 skill is queued, and a one-shot
 * when that skill fires. Taps reserve or cancel through the hero, while reservation, queue and
 * global cooldown updates come from cUIHeroBoxManager. SetHero binds a hero, and Init, which also
 * runs from Start, rebuilds the display from the hero's current state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class cUIHeroBox : MonoBehaviour, IObserver {
	/// <summary>
	/// Indexed by a hero's reservation queue position in SetReserveQueue, so only queue values 0 to
	/// 2 have a sprite here.
	/// </summary>
	private static string[] skill_reserve_name = {
		"cs_char_skill_reservation01",
		"cs_char_skill_reservation02",
		"cs_char_skill_reservation03",
	};
	public cUIHeroBoxManager HeroBoxManager {
		get;
		set;
	}
	// Status
	//-----------------------------------------------------------------------------
	private cHeroInfo mHero; // [cHeroInfo (id)]
	public cHeroInfo Hero {
		get { return mHero; }
		set { mHero = value; }
	}
	// Component
	//-----------------------------------------------------------------------------
	public UITexture HeroIcon;
	public UISprite HeroBoxBG;
	public UISprite DeadBG;
	public UISprite CoolTimeBG;
	public UISlider HPBar;
	public UISprite FriendIcon;
	public UISprite ReservedText;
	public GameObject EffectParent;
	public GameObject[] BurstAni; // {Ready, Stop, Get, Run}
	public GameObject TouchAni;
	public GameObject[] BurstUpObjects; // BurstCoolTime x 2
	public GameObject Tooltip;
	public UILabel TooltipText;

	public GameObject TooltipSkill;
	public UILabel TooltipSkillTitle;
	public UILabel ToolTipSkillText;

	public TweenPosition SelectIcon;
	//-----------------------------------------------------------------------------
	// [뷰]
	//-----------------------------------------------------------------------------
	private float mGlobalCooltimeValue;
	private float mBurstCooltimeValue;
	//-----------------------------------------------------------------------------

	private bool mIsSelectMode;
	
	public UILabel HeroLevel;
	public UILabel CoolTimeText;
	public UISlider ExpBar;
	public UISprite SkillQueue;

	public GameObject SkillBlockEffect {
		get;
		set;
	}
	public GameObject SkillCanNotEffect {
		get;
		set;
	}
	/// <summary>
	/// Whether this hero's slot 2 skill is shown as reserved; OnHeroButton uses it to choose
	/// between cancelling and reserving, and SetReserveQueue and ShowReserve set it.
	/// </summary>
	private EReserveState mIsReserved;
	/// <summary>
	/// While this is SkillBlock or SkillCanNot, OnHeroButton does not reserve or cancel anything.
	/// </summary>
	private EState mSelectState;
	
	private void Awake() {
		HideBurstAni();
		Tooltip.SetActive(false);
		
		TooltipSkill.SetActive(false);
	}

	private void Start() {
		ReservedText.gameObject.SetActive(false);
		
		cUIParticlePlayerIgnoreTimescale particePlayer = gameObject.AddComponent<cUIParticlePlayerIgnoreTimescale>();
		particePlayer.SetData(gameObject);
		
		Init();
	}

	private void Update() {
	}

	private void OnDestroy() {
		// Unregisters so the hero stops notifying a box that no longer exists.
		if (Hero != null) {
			Hero.RemoveObserver(this);
		}
	}

	//-----------------------------------------------------------------------------
	// :::Observer:::
	//-----------------------------------------------------------------------------
	public void UpdateSubject(cSubjectParam param) {
		// AP changes are matched so that they do nothing and go no further down the chain.
		if (param is cHeroAPChange) {
		} else if (param is cHeroSPChange) {
			UpdateSPChange(param as cHeroSPChange);
		} else if (param is cHeroBPChange) {
			UpdateBPChange(param as cHeroBPChange);
		} else if (param is cHeroHPChange) {
			UpdateHPChange(param as cHeroHPChange);
		} else if (param is cHeroDead) {
			UpdateHeroDead();
		} else if (param is cHeroRevive) {
			UpdateHeroRevive();
		} else if (param is cHeroUseSkillParam) {
			UseSkill(param as cHeroUseSkillParam);
		} else if (param is cHeroCanNotUseSkillParam) {
			ShowCanNotSkillMessage();
		} else if (param is cHeroLevelChange) {
			UpdateLevel(param as cHeroLevelChange);
		} else if (param is cHeroCanUseSkillParam) {
			UpdateCanSkill(param as cHeroCanUseSkillParam);
		}
	}

	/// <summary>
	/// Set when the full-BP ready animation has been started; reservation cancels use it to bring
	/// back the repeating ready animation.
	/// </summary>
	private bool mIsBurstCharged;

	private void UpdateBPChange(cHeroBPChange param) {
		// BP percent is turned into a remaining fraction: Percent 0.95 gives 0.05, and with a
		// global cooldown of 0.3 the overlay fill is max(0.3, 0.05) = 0.3.
		mBurstCooltimeValue = 1f - param.Percent;
		CoolTimeBG.fillAmount = Mathf.Max(mGlobalCooltimeValue, mBurstCooltimeValue);
		UpdateCoolTimeText();

		// The ready animation starts only on the change to exactly 1 while alive. The else
		// condition groups as (charged and not full) or dead, so a dead hero always clears the
		// flag and hides the ready animation.
		if (mIsBurstCharged == false && param.Percent == 1f && Hero.IsDead == false) {
			mIsBurstCharged = true;
			ShowBurstReady(true, param.IncludeSound);
		} else if (mIsBurstCharged == true && param.Percent != 1f || Hero.IsDead == true) {
			mIsBurstCharged = false;
			HideBurstReady();
		}
	}

	/// <summary>
	/// Latch so that CanSkill(false) applies its lock only once until CanSkill(true) resets it.
	/// </summary>
	private bool mIsCanSkill = true;

	private void UpdateCoolTimeText() {
		// The number appears only in the last tenth of the burst wait, as a whole percent: 0.05
		// shows "5", 0.25 shows nothing, and 0 (full BP) hides it.
		if (mBurstCooltimeValue > 0 && mBurstCooltimeValue < 0.1f) {
			CoolTimeText.gameObject.SetActive(true);
			CoolTimeText.text = ((int)(mBurstCooltimeValue * 100)).ToString();
		} else {
			CoolTimeText.gameObject.SetActive(false);
		}
	}

	private void UpdateHPChange(cHeroHPChange param) {
		HPBar.value = param.Percent;
	}

	private void UpdateExpChange(cHeroExpChange param) {
		ExpBar.value = param.Percent;
	}

	private void UpdateSPChange(cHeroSPChange param) {
		ExpBar.value = param.Percent;
	}

	/// <summary>
	/// A dead hero shows only the dead cover; the cooldown overlay, its number and the burst
	/// effects under EffectParent are hidden.
	/// </summary>
	private void UpdateHeroDead() {
		DeadBG.gameObject.SetActive(true);
		CoolTimeBG.gameObject.SetActive(false);
		CoolTimeText.gameObject.SetActive(false);
		EffectParent.SetActive(false);
	}

	private void UpdateHeroRevive() {
		DeadBG.gameObject.SetActive(false);
		CoolTimeBG.gameObject.SetActive(true);
		// The number is re-evaluated rather than forced on, because it should only appear below
		// 10% remaining.
		UpdateCoolTimeText();
		EffectParent.SetActive(true);
	}

	private void UpdateLevel(cHeroLevelChange param) {
		SetLevel(param.Level);
	}

	private void UpdateCanSkill(cHeroCanUseSkillParam param) {
		CanSkill(param.CanUseSkill);
	}

	private void SetLevel(int level) {
		// Level 12 shows "Lv12".
		StringBuilder sb = new StringBuilder();
		sb.Append("Lv");
		sb.Append(level);
		HeroLevel.text = sb.ToString();
	}

	private void SoundBurstPlay() {
		ESoundManager.Instance.Play(159, false);
	}

	/// <summary>
	/// 버스트 아이콘을 보여줘야 하는지 판단한다.
	/// </summary>
	private bool IsBustMarkShow() {
		// True only when BP is at max and the burst is not already reserved.
		if (Hero.status.IsMaxBP == true && mIsReserved != EReserveState.ActiveSkill2) {
			return true; 
		}

		return false;
	}

	private void BoxUpdate() {
	}

	// 커스텀 스킬
	private bool IsBlockCustomSkill() {
		return GlobalData.Instance.IsBlockCustomSkill();
	}

	#region Init

	public void SetHero(cHeroInfo hero) {
		// The previous hero's observer link is removed first, so a reused box gets no events from
		// its old hero.
		if (Hero != null) {
			Hero.RemoveObserver(this);
		}
		Hero = hero;

		SetHeroBoxBG();
		SetIcon();
		SetLevel(Hero.LevelInfo.Level);
		FriendIcon.gameObject.SetActive(Hero.IsFriend);

		Hero.AddObserver(this);

		if (Hero.IsDead == true) {
			UpdateHeroDead();
		} else {
			UpdateHeroRevive();
		}

		Init();
	}

	public void Init() {
		if (Hero == null) {
			return;
		}
		// Replays the current BP and HP through the normal handlers, without the ready sound, so
		// the box matches the hero's current values.
		UpdateBPChange(new cHeroBPChange().Set(Hero.status.BP, Hero.status.MAX_BP, false));
		UpdateHPChange(new cHeroHPChange().Set(Hero.status.HP, Hero.status.MAX_HP));
		// The exp bar stays empty when the hero cannot level up further.
		if (Hero.LevelInfo.IsPossibleLevelUp == true) {
			ExpBar.value = Hero.getExpPer();
		} else {
			ExpBar.value = 0f;
		}

		if (Hero.IsBlockSkill == false) {
			BlockSkill(false);
		} else {
			// Resetting to Normal first makes BlockSkill(true) see a state change, so the lock
			// effect is shown and restarted.
			BlockSkill(false);
			BlockSkill(true);
		}

		// Without a battle controller the burst display is left unchanged; a pending reservation
		// takes precedence over the ready animation.
		cBattleView battleView = cBattleView.ViewInstance;
		if (battleView != null && battleView.BattleController != null) {
			if (battleView.BattleController.SkillManager.IsReservedSkill(Hero) == true) {
				ShowBurstReserve();
			} else {
				if (Hero.status.IsMaxBP == true) {
					ShowBurstReady(true, false);
				} else {
					HideBurstReady();
				}
			}
		}

		FinishSelectMode();
	}

	private void SetHeroBoxBG() {
		// Element types that are not listed leave the current sprite as it is.
		string path = "cs_ingame_char_box_";

		switch (Hero.BattleType) {
			case cBattleType.EBattleType.Fire:
				HeroBoxBG.spriteName = path + "fire";
				break;
			case cBattleType.EBattleType.Water:
				HeroBoxBG.spriteName = path + "water";
				break;
			case cBattleType.EBattleType.Wood:
				HeroBoxBG.spriteName = path + "green";
				break;
			case cBattleType.EBattleType.Special:
				HeroBoxBG.spriteName = path + "mu";
				break;
			case cBattleType.EBattleType.Light:
				HeroBoxBG.spriteName = path + "light";
				break;
		}
	}

	public void SetIcon() {
		HeroIcon.mainTexture = Util.getFaceTex(Hero.hero_data, Hero.CostumeInfo.costume_info_no);
	}

	private void OnHeroButton() {
		// Toggled off and then on so the touch animation restarts on every tap, including taps on
		// a dead hero, which then do nothing else.
		TouchAni.SetActive(false);
		TouchAni.SetActive(true);

		if (Hero.IsDead == true) {
			return;
		}

		// In select mode a tap picks this hero for the battle's hero selector and does not touch
		// skills.
		if (mIsSelectMode == true) {
			cBattleView battleView = cBattleView.ViewInstance;
			battleView.BattleController.HeroSelector.SelectedHero = Hero;
		} else {
			if (mSelectState == EState.SkillBlock ||
				mSelectState == EState.SkillCanNot) {
				// blocked, canNot skill
			} else {
				cBattleView battleView = cBattleView.ViewInstance;
				// Outside FriendRaid, taps are ignored while the core is in a boss wave and in its
				// Normal battle state.
				if ((GlobalData.Instance.CoreType != ECoreType.FriendRaid) && (battleView.BattleController.Core.IsBossWave() == true) && (battleView.BattleController.Core.BattleState == cBattleCoreBase.EState.Normal)) {
					return;
				}

				// 커스텀 스킬 연출 중이면 예약 불가.
				if (IsBlockCustomSkill() == true) {
					return;
				}

				// A second tap on a reserved burst cancels it and, if BP is still full, returns to
				// the repeating ready animation without the intro.
				if (mIsReserved == EReserveState.ActiveSkill2) {
					CancelSkill();
					HideBurstAni();
					if (mIsBurstCharged == true) {
						ShowBurstReady(false, false);
					}
				} else {
					// Requests the slot 2 active skill; the reserved look changes only later,
					// through UpdateSkillReserve and SetReserveQueue.
					ReserveSkill(Hero.skillManager.GetActiveSkill(2));
				}
			}
		}
	}

	public void ReserveSkill(cHeroSkill skill) {
		// A null skill or a dead hero is ignored; otherwise the request goes to the hero's
		// UseSkill.
		if (skill == null) {
			return;
		}

		if (Hero.IsDead == true) {
			return;
		}

		Hero.UseSkill(skill);
	}

	public void CancelSkill() {
		Hero.CancelSkill(false);
	}

	public void BlockSkill(bool tf) {
		if (tf == true) {
			// 1. 스킬 안할 듯
			Hero.CancelSkill(false);
			// 2. 예약 버튼
			bool swap = (mSelectState != EState.SkillBlock);
			mSelectState = EState.SkillBlock;

			if (swap == true) {
				// The chain effect is created once and reused. Without a battle view, creation is
				// skipped and the state stays SkillBlock with no visual.
				if (SkillBlockEffect == null) {
					cBattleView battleView = cBattleView.ViewInstance;
					if (battleView == null) {
						return;
					}

					SkillBlockEffect = cEffectManager.InstantiateEffect("mission_iconchain", true);
					SkillBlockEffect.transform.parent = this.transform;
					SkillBlockEffect.transform.localPosition = Vector3.zero;
					SkillBlockEffect.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
					SkillBlockEffect.transform.localScale = new Vector3(120f, 120f, 120f);

					NGUITools.SetLayer(SkillBlockEffect, LayerMask.NameToLayer("BattleUIEffect"));
				}
				// Turning it off and then on restarts the effect's playback.
				SkillBlockEffect.SetActive(false);
				SkillBlockEffect.SetActive(true);
			}
		} else {
			mSelectState = EState.Normal;
			if (SkillBlockEffect != null) {
				SkillBlockEffect.gameObject.SetActive(false);
			}
		}
	}

	public void CanSkill(bool tf) {
		// A visible block effect takes precedence, and can-use changes are ignored while it shows.
		if (SkillBlockEffect != null && SkillBlockEffect.activeInHierarchy == true) {
			return;
		}

		if (tf == false) {
			// menu 들어갔을 경우 실행. 최초 한번만 보여줌.
			if (mIsCanSkill == false) {
				return;
			}
			mIsCanSkill = false;
			// end

			Hero.CancelSkill(false);
			bool swap = (mSelectState != EState.SkillCanNot);
			mSelectState = EState.SkillCanNot;

			if (swap == true) {
				if (SkillCanNotEffect == null) {
					cBattleView battleView = cBattleView.ViewInstance;
					if (battleView == null) {
						return;
					}

					SkillCanNotEffect = cEffectManager.InstantiateEffect("mission_iconchain", true);
					SkillCanNotEffect.transform.parent = this.transform;
					SkillCanNotEffect.transform.localPosition = Vector3.zero;
					SkillCanNotEffect.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
					SkillCanNotEffect.transform.localScale = new Vector3(120f, 120f, 120f);

					NGUITools.SetLayer(SkillCanNotEffect, LayerMask.NameToLayer("BattleUIEffect"));
				}
				SkillCanNotEffect.SetActive(false);
				SkillCanNotEffect.SetActive(true);
			}
		} else {
			mIsCanSkill = true;
			mSelectState = EState.Normal;
			if (SkillCanNotEffect != null) {
				SkillCanNotEffect.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Called on every box for each user-team reservation. Boxes of other heroes, or any box given
	/// a null skill, drop the marker and go back to the ready animation if charged. On this hero's
	/// box, a slot 2 reservation that is already shown acts as a toggle off.
	/// </summary>
	public void UpdateSkillReserve(cHeroInfo hero, cHeroSkill skill) {
		if (hero != Hero || skill == null) {
			HideReserve();
			if (mIsBurstCharged == true) {
				ShowBurstReady(false, false);
			}
		} else {
			if (mIsReserved == EReserveState.ActiveSkill2 && skill.SlotNo == 2) {
				HideReserve();
				if (mIsBurstCharged == true) {
					ShowBurstReady(false, false);
				}
			} else {
				ShowReserve(skill);
			}
		}
	}

	public void UpdateSkillReserveCancel(cHeroInfo hero, bool is_team_cancel = false) {
		// A team-wide cancel clears every box; otherwise only the named hero's box is cleared.
		if (is_team_cancel) {
			SkillReserveCancel();
		}
		else {
			if (hero != Hero) {
				return;
			}
			SkillReserveCancel();
		}
	}

	private void SkillReserveCancel() {
		HideReserve();
		if (mIsBurstCharged == true) {
			ShowBurstReady(false,false);
		}
	}

	private void HideReserve() {
		mIsReserved = EReserveState.None;

		HideBurstReserve();
	}

	private void ShowReserve(cHeroSkill skill) {
		// Only slot 2 reservations are shown, and only once; the reserve marker replaces the ready
		// animation.
		if (skill.SlotNo == 2 && mIsReserved != EReserveState.ActiveSkill2) {
			mIsReserved = EReserveState.ActiveSkill2;

			HideBurstReady();
			ShowBurstReserve();
		}
	}
	#endregion

	// from UIHeroBoxManager
	public void UpdateGlobalCooltime(float v) {
		// The value is stored even when it is not drawn, so the next BP change combines with it.
		// Dead or blocked boxes keep their overlay as it is.
		mGlobalCooltimeValue = v;

		if (DeadBG.gameObject.activeSelf == true) {
			return;
		}
		if (Hero.IsBlockSkill == true) {
			return;
		}
		CoolTimeBG.fillAmount = Mathf.Max(mGlobalCooltimeValue, mBurstCooltimeValue);
	}

	public void UpdateTutoBurstGain() {
	}

	#region 스킬시전
	/// <summary>
	/// With is_first set, the intro plays before the repeating animation (with sound if asked);
	/// otherwise only the repeating animation plays, as when a reservation is cancelled.
	/// </summary>
	private void ShowBurstReady(bool is_first, bool is_ready_sound) {
		// 커스텀 스킬 연출 중이면 BP MAX라도 버스트 UI 출력하지 않는다.
		if (IsBlockCustomSkill() == true) {
			return;
		}
		
		if (is_first == true) {
			if (is_ready_sound) {
				SoundBurstPlay();
			}
			if (gameObject.activeInHierarchy) {
				// Started by name so ShowBurstRun can stop it by name.
				StartCoroutine("ieShowBurstReady");
			}
		} else {
			string anim_name = "burst_2";
			BurstAni[1].SetActive(true);
			if (gameObject.activeInHierarchy) {
				StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(BurstAni[1], anim_name, true, null));
			}
		}
	}
	/// <summary>
	/// Plays burst_1 on BurstAni[0] until it finishes, hides it, then plays burst_2 on BurstAni[1],
	/// which stays shown.
	/// </summary>
	IEnumerator ieShowBurstReady() {
		string anim_name = "burst_1";
		BurstAni[0].SetActive(true);
		yield return StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(BurstAni[0], anim_name, false));
		BurstAni[0].SetActive(false);

		anim_name = "burst_2";
		BurstAni[1].SetActive(true);
		yield return StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(BurstAni[1], anim_name, true));
	}

	private void HideBurstReady() {
		BurstAni[0].SetActive(false);
		BurstAni[1].SetActive(false);
	}

	private void ShowBurstRun() {
		if (gameObject.activeInHierarchy == false) {
			return;
		}
		// Stops an intro still in progress, which would otherwise show BurstAni[1] again over the
		// reserve marker.
		StopCoroutine("ieShowBurstReady");
	}

	private void ShowBurstReserve() {
		ShowBurstRun();
		ShowBurstReserveAni();
	}

	/// <summary>
	/// The ready animation is hidden even when the box is inactive; the reserve marker, BurstAni[2]
	/// with burst_3, plays only when the box is active.
	/// </summary>
	private void ShowBurstReserveAni() {
		HideBurstReady();

		if (gameObject.activeInHierarchy == false) {
			return;
		}

		// 커스텀 스킬 연출 중이면 충전 아이콘을 덧씌우지 않게 한다.
		if (IsBlockCustomSkill() == true) {
			return;
		}

		string anim_name = "burst_3";
		BurstAni[2].SetActive(true);
		StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(BurstAni[2], anim_name, false));
	}

	private void HideBurstReserve() {
		BurstAni[2].SetActive(false);
	}

	private void HideBurstAni() {
		for (int i = 0; i < BurstAni.Length; i++) {
			BurstAni[i].SetActive(false);
		}
	}

	public void UseSkill(cHeroUseSkillParam param) {
		// Only the slot 2 skill plays the burst-use one-shot.
		if (param.Skill.SlotNo == 2) {
			ShowBurstUseAni();
		}
	}

	private void ShowBurstUseAni() {
		// The reserve marker is removed even when the box is inactive, but the one-shot needs an
		// active object to run its coroutine.
		HideBurstReserve();
		if (gameObject.activeInHierarchy == false) {
			return;
		}
		StartCoroutine(ieShowBurstUseAni());
	}

	IEnumerator ieShowBurstUseAni() {
		string anim_name = "burst_4";
		BurstAni[3].SetActive(true);
		yield return StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(BurstAni[3], anim_name, false));

		BurstAni[3].SetActive(false);
	}

	public void ShowCanNotSkillMessage() {
		if (gameObject.activeInHierarchy == false) {
			return;
		}
		string msg = DataString.Get("UI_TEXT_CANNOT_USE_SKILL");
		// Restarting by name resets the 2-second timer, so an older coroutine cannot hide a newer
		// message early.
		StopCoroutine("ShowTooltip");
		StartCoroutine("ShowTooltip", msg);
	}
	#endregion

	public IEnumerator ShowTooltip(string text) {
		Tooltip.SetActive(true);
		TooltipText.text = text;
		yield return new WaitForSeconds(2f);
		Tooltip.SetActive(false);
	}

	public void StartSelectMode() {
		mIsSelectMode = true;
		SelectIcon.gameObject.SetActive(true);
		SelectIcon.PlayForward();
	}

	public void FinishSelectMode() {
		mIsSelectMode = false;
		SelectIcon.gameObject.SetActive(false);
	}

	public void ShowSkillToolTip(bool tf) {
		TooltipSkill.SetActive(tf);
		if (tf == true) {
			// Shows the second entry of the hero's skill list, with the level taken from
			// mSkillLevel[1].
			List<DataFormHeroSkill> list = GameData.Instance.mHeroSkills.Gets(mHero.hero_info_no);
			DataFormSkill skill = GameData.Instance.mSkills.Get(list[1].skillInfoNo);
			TooltipSkillTitle.text = skill.name;
			ToolTipSkillText.text = skill.GetSkillDesc(mHero.mSkillLevel[1]);
		}
	}

	private void OnLongTouch() {
		cBattleView battleView = cBattleView.ViewInstance;
		// Finds this hero's box in the manager's list and shows the 3-second tooltip only there,
		// hiding it on every other box.
		List<cUIHeroBox> list = battleView.BattleUI.HeroBoxManager.GetHeroBoxList();
		cUIHeroBox hero_box = battleView.BattleUI.HeroBoxManager.GetHeroBox(mHero);

		for (int i=0;i<list.Count;i++) {
			if (list[i].mHero == hero_box.mHero) {
				if (gameObject.activeInHierarchy) {
					StartCoroutine(ieShowSkillToolTip());
				}
			} else {
				list[i].ShowSkillToolTip(false);
			}
		}
	}

	private IEnumerator ieShowSkillToolTip() {
		ShowSkillToolTip(true);
		yield return new WaitForSeconds(3);
		ShowSkillToolTip(false);
	}

	public void SetReserveQueue(int queue) {
		if (IsBlockCustomSkill() == true) {
			return;
		}
		// A negative queue means the hero is not queued and changes nothing here. Values 0 to 2
		// mark the burst as reserved and pick the queue sprite.
		if (queue >= 0) {
			mIsReserved = EReserveState.ActiveSkill2;
			HideBurstReady();
			BurstAni[2].SetActive(true);
			SkillQueue.spriteName = skill_reserve_name[queue];
		}
	}

	public enum EReserveState {
		None,
		ActiveSkill2,
	}

	public enum EState {
		Normal,
		SkillBlock,
		SkillCanNot,
	}
}
