/*
 * Shows a hero's leader skill, two active skills and two passive skills with names, tooltips and
 * experience gauges, and lets the player spend skill potions on the four hero skill slots. setData
 * saves the hero's skill levels and experience, then UpdateStatus refreshes the item count and
 * gauges, and calls SetSkillName for the labels. A held level-up button drives Update, which calls
 * LevelUpSkillExp at a quickening pace, applies potions to the hero locally and counts them per
 * skill. The full button spends one level's worth at once. doReleaseLevelExp then commits the
 * pending counts, locally for the tutorial hero and to the server otherwise, and a failed request
 * restores the saved values.
 */
using System.Collections;
using UnityEngine;

public class cUIHeroDetailSkill : MonoBehaviour
{
	/// <summary>
	/// Caps mAccelator, so one hold tick spends at most 1 + (int)(30 * 0.1) = 4 potions.
	/// </summary>
	private const int MAX_ACCELATOR = 30;
	/// <summary>
	/// The overflow refund in LevelUpSkillExp counts potions and experience points as equal.
	/// </summary>
	private const int SKILL_POTION_EXP = 1;
	public UISprite mSprLeader;
	/// <summary>
	/// The five-slot UI arrays run leader, active 1, active 2, passive 1, passive 2, so UI slot s
	/// (1 to 4) shows hero skill slot s - 1.
	/// </summary>
	public GameObject[] mSkillObj = new GameObject[5];
	public UISprite[] mSprActive = new UISprite[2];
	public UISprite[] mSprPassive = new UISprite[2];
	public UILabel[] mLblSkillName = new UILabel[5];
	public GameObject[] mTootipObjects = new GameObject[5];
	public cUIToolTipInfo[] mNextToolTips = new cUIToolTipInfo[5];
	public UILabel[] mTootips = new UILabel[5];
	/// <summary>
	/// The four-slot arrays are indexed by hero skill slot: 0 and 1 are active, 2 and 3 passive.
	/// </summary>
	public GameObject[] mBtnLevelUp = new GameObject[4];
	public GameObject[] FullLevelUpButton;
	public UISlider[] mLevelGage = new UISlider[4];
	public UILabel[] lbl_SkillDistance;
	public GameObject[] BtnTouchEffect = new GameObject[4];
	public GameObject[] FullTouchEffect;
	public GameObject[] LevelUpGageEffect;
	/// <summary>
	/// Hold ticks since the last release; raises the potions spent per tick, and doReleaseLevelExp
	/// resets it.
	/// </summary>
	private int mAccelator;
	/// <summary>
	/// Time since the last hold tick, scaled by mFactor; a tick fires once it reaches 0.5.
	/// </summary>
	private float mfCheckTime;
	/// <summary>
	/// Set during a hold or a full level-up; doReleaseLevelExp commits potions only while it is
	/// true.
	/// </summary>
	private bool IsTouch;
	/// <summary>
	/// Per UI slot, whether SetSkillName filled in a tooltip; pressTooltip shows nothing for a slot
	/// left false.
	/// </summary>
	private bool[] mbTooltipEnable = new bool[5];
	private const int _dTOOLTIP_LEADER = 0;
	private const int _dTOOLTIP_ACTIVE01 = 1;
	private const int _dTOOLTIP_ACTIVE02 = 2;
	private const int _dTOOLTIP_PASSIVE01 = 3;
	private const int _dTOOLTIP_PASSIVE02 = 4;
	private cHeroDetail mMain;
	private cHeroInfo mHero;
	private int mIdx;
	/// <summary>
	/// Copy of the skill item count, refreshed only by UpdateStatus, so it can lag behind mCount
	/// between refreshes.
	/// </summary>
	private int mSkill_Item_Cnt;
	/// <summary>
	/// Levels and experience last confirmed by setData or Result; RefreshSkillInfo restores them,
	/// and LevelUpSkillExp uses the experience to compute overflow.
	/// </summary>
	private int[] mOri_Skill_Level = new int[]
	{
		1,
		1,
		1,
		1
	};
	private int[] mOri_Skill_Exp = new int[4];
	/// <summary>
	/// Potions applied locally per hero skill slot but not yet committed; they are sent to the
	/// server, or refunded to the item count on failure.
	/// </summary>
	private int[] mSkill_PotionCnt = new int[4];
	/// <summary>
	/// Speed multiplier for the hold loop and the gauge tween, from 1 up to 10.
	/// </summary>
	private int mFactor = 1;
	/// <summary>
	/// Which hero skill slot the hold loop feeds; CheckPressSkillLevelExp leaves exactly one entry
	/// true.
	/// </summary>
	private bool[] mbSkillLevelUpEnable = new bool[4];
	private const int _dLVUP_ACTIVE = 0;
	private const int _dLVUP_BURST = 1;
	private const int _dLVUP_PASSIVE01 = 2;
	private const int _dLVUP_PASSIVE02 = 3;
	private const int _dSKILL_TYPE_ACTIVE = 1;
	private const int _dSKILL_TYPE_PASSIVE = 2;
	private const int _dSKILL_TYPE_LEADER = 3;
	/// <summary>
	/// Level-up effects still on screen, kept so that InitEffect can destroy them before their
	/// one-second timer ends.
	/// </summary>
	private System.Collections.Generic.List<GameObject> mSkillLevelUpEffectList = new System.Collections.Generic.List<GameObject>();
	public bool IsSkillLevUpTouch
	{
		get
		{
			return this.IsTouch;
		}
	}
	/// <summary>
	/// Hides every touch and gauge effect and destroys any level-up effect that has not yet timed
	/// out.
	/// </summary>
	public void InitEffect()
	{
		int i = 0;
		while (i < this.BtnTouchEffect.Length)
		{
			if (this.BtnTouchEffect[i] != null)
			{
				this.BtnTouchEffect[i].SetActive(false);
			}
			i++;
		}
		i = 0;
		while (i < this.FullTouchEffect.Length)
		{
			if (this.FullTouchEffect[i] != null)
			{
				this.FullTouchEffect[i].SetActive(false);
			}
			i++;
		}
		i = 0;
		while (i < this.LevelUpGageEffect.Length)
		{
			if (this.LevelUpGageEffect[i] != null)
			{
				this.LevelUpGageEffect[i].SetActive(false);
			}
			i++;
		}
		for (i = 0; i < this.mSkillLevelUpEffectList.Count; i++)
		{
			if (this.mSkillLevelUpEffectList[i] != null)
			{
				UnityEngine.Object.Destroy(this.mSkillLevelUpEffectList[i]);
			}
		}
		this.mSkillLevelUpEffectList.Clear();
	}
	/// <summary>
	/// The hero's values are saved first, so RefreshSkillInfo has a baseline; all level-up buttons
	/// are hidden, and SetSkillName (through UpdateStatus) shows again only those whose skill can
	/// still level.
	/// </summary>
	public void setData(cHeroInfo hero, cHeroDetail hero_detail = null)
	{
		this.mHero = hero;
		for (int i = 0; i < 4; i++)
		{
			this.mOri_Skill_Level[i] = this.mHero.mSkillLevel[i];
			this.mOri_Skill_Exp[i] = this.mHero.mSkillExp[i];
		}
		// A null hero_detail keeps the earlier mMain, so later calls can omit it.
		if (hero_detail != null)
		{
			this.mMain = hero_detail;
		}
		for (int j = 0; j < this.mBtnLevelUp.Length; j++)
		{
			if (this.mBtnLevelUp[j] != null)
			{
				this.mBtnLevelUp[j].SetActive(false);
			}
			if (this.FullLevelUpButton[j] != null)
			{
				this.FullLevelUpButton[j].SetActive(false);
			}
		}
		this.UpdateStatus();
	}
	private void doPressTooltip1()
	{
		this.pressTooltip(0);
	}
	private void doPressTooltip2()
	{
		this.pressTooltip(1);
	}
	private void doPressTooltip3()
	{
		this.pressTooltip(2);
	}
	private void doPressTooltip4()
	{
		this.pressTooltip(3);
	}
	private void doPressTooltip5()
	{
		this.pressTooltip(4);
	}
	/// <summary>
	/// idx is a UI slot and idx - 1 its hero skill slot; a non-leader skill that can still level
	/// shows its progress tooltip if it has one, and otherwise the static max-level tooltip is
	/// shown.
	/// </summary>
	private void pressTooltip(int idx)
	{
		if (this.mbTooltipEnable[idx])
		{
			if (idx != 0 && this.mHero.GetNextSkillExp(idx - 1, this.mHero.mSkillLevel[idx - 1]) != -1 && this.mNextToolTips[idx] != null)
			{
				this.mNextToolTips[idx].gameObject.SetActive(true);
			}
			else
			{
				this.mTootipObjects[idx].SetActive(true);
			}
		}
	}
	private void doReleaseTooltip()
	{
		for (int i = 0; i < this.mTootips.Length; i++)
		{
			this.mTootipObjects[i].SetActive(false);
			if (this.mNextToolTips[i] != null)
			{
				this.mNextToolTips[i].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// The first tick fires at once because CheckPressSkillLevelExp sets the timer to 150; each
	/// tick then raises mFactor, so the gaps become 0.25 s, about 0.17 s, and so on down to 0.05 s
	/// once mFactor reaches 10.
	/// </summary>
	private void Update()
	{
		if (this.IsTouch)
		{
			if (this.mfCheckTime < 0.5f)
			{
				this.mfCheckTime += this.mFactor * Time.deltaTime;
			}
			else
			{
				this.mfCheckTime = 0f;
				this.mFactor = Mathf.Min(this.mFactor + 1, 10);
				for (int i = 0; i < this.mbSkillLevelUpEnable.Length; i++)
				{
					if (this.mbSkillLevelUpEnable[i])
					{
						this.LevelUpSkillExp(i);
					}
				}
			}
		}
	}
	/// <summary>
	/// Switching the effect off and on again restarts it even while it is still playing.
	/// </summary>
	private void ShowTouchEffect(int index)
	{
		if (this.BtnTouchEffect == null || this.BtnTouchEffect[index] == null)
		{
			return;
		}
		this.BtnTouchEffect[index].SetActive(false);
		this.BtnTouchEffect[index].SetActive(true);
	}
	private void ShowFullTouchEffect(int index)
	{
		if (this.FullTouchEffect == null || this.FullTouchEffect[index] == null)
		{
			return;
		}
		this.FullTouchEffect[index].SetActive(false);
		this.FullTouchEffect[index].SetActive(true);
	}
	private void doPressLevelExp1()
	{
		this.ShowTouchEffect(0);
		this.CheckPressSkillLevelExp(0);
	}
	private void doPressLevelExp2()
	{
		this.ShowTouchEffect(1);
		this.CheckPressSkillLevelExp(1);
	}
	private void doPressLevelExp3()
	{
		this.ShowTouchEffect(2);
		this.CheckPressSkillLevelExp(2);
	}
	private void doPressLevelExp4()
	{
		this.ShowTouchEffect(3);
		this.CheckPressSkillLevelExp(3);
	}
	private void OnFullSkillLevelExp1()
	{
		this.ShowFullTouchEffect(0);
		this.FullSkillLevelUp(0);
	}
	private void OnFullSkillLevelExp2()
	{
		this.ShowFullTouchEffect(1);
		this.FullSkillLevelUp(1);
	}
	private void OnFullSkillLevelExp3()
	{
		this.ShowFullTouchEffect(2);
		this.FullSkillLevelUp(2);
	}
	private void OnFullSkillLevelExp4()
	{
		this.ShowFullTouchEffect(3);
		this.FullSkillLevelUp(3);
	}
	/// <summary>
	/// Shows a failure popup and returns false when no skill items are held or the skill is at max
	/// level, which GetNextSkillExp reports as -1.
	/// </summary>
	private bool IsPossibleSkillLevelGrowth(int idx)
	{
		if (this.mSkill_Item_Cnt <= 0)
		{
			Popup.Show(DataString.Get("UI_LABEL_SKILL_LEVEL_FAIL_TITLE"), DataString.Get("UI_LABEL_SKILL_LEVEL_FAIL_PHRASE2"));
			return false;
		}
		int nextSkillExp = this.mHero.GetNextSkillExp(idx, this.mHero.mSkillLevel[idx]);
		if (nextSkillExp == -1)
		{
			Popup.Show(DataString.Get("UI_LABEL_SKILL_LEVEL_FAIL_TITLE"), DataString.Get("UI_LABEL_SKILL_LEVEL_FAIL_PHRASE1"));
			return false;
		}
		return true;
	}
	private void FullSkillLevelUp(int idx)
	{
		if (!this.IsPossibleSkillLevelGrowth(idx))
		{
			return;
		}
		this.IsTouch = true;
		// Points still missing for the next level: with 3 of 10, seven potions are spent.
		int needPotionCnt = this.mHero.GetSkillNextPoint(idx) - this.mHero.GetSkillCurrPoint(idx);
		if (this.mSkill_Item_Cnt >= needPotionCnt)
		{
			// Assigned, not added, so this one request carries exactly this level's potions for
			// the slot.
			this.mSkill_PotionCnt[idx] = needPotionCnt;
			this.mHero.mSkillExp[idx] += SKILL_POTION_EXP * needPotionCnt;
			this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount -= needPotionCnt;
			this.ShowSkillLevelUpPlay(idx);
		}
		else
		{
			// Too few items: all of them go in and the level stays the same.
			this.mSkill_PotionCnt[idx] = this.mSkill_Item_Cnt;
			this.mHero.mSkillExp[idx] += SKILL_POTION_EXP * this.mSkill_Item_Cnt;
			this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount -= this.mSkill_Item_Cnt;
		}
		// IsTouch was set above, so this commits the potions at once.
		this.doReleaseLevelExp();
	}
	private void CheckPressSkillLevelExp(int idx)
	{
		if (!this.IsPossibleSkillLevelGrowth(idx))
		{
			return;
		}
		for (int i = 0; i < this.mbSkillLevelUpEnable.Length; i++)
		{
			// Only the pressed slot is fed; a press on another button switches the hold to that
			// slot.
			this.mbSkillLevelUpEnable[i] = (i == idx);
		}
		this.IsTouch = true;
		this.mFactor = 1;
		// 150 is already past the 0.5 threshold, so the next Update spends potions without
		// waiting.
		this.mfCheckTime = 150f;
	}
	private void LevelUpSkillExp(int idx)
	{
		// The tutorial hero cannot be upgraded outside the tutorial: the player is told so, any
		// pending potions are committed and the hold stops.
		if (!cTutorialManager.Instance.IsTutorial() && this.mHero.hero_no == cTutorialManager.TUTORIAL_HERO_NO)
		{
			Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_UPGRADE_HERO"));
			for (int i = 0; i < this.mSkill_PotionCnt.Length; i++)
			{
				if (this.mSkill_PotionCnt[i] > 0)
				{
					this.doReleaseLevelExp();
					break;
				}
			}
			this.IsTouch = false;
			return;
		}
		// Out of items: commit whatever is pending and end the hold.
		if (this.mSkill_Item_Cnt <= 0)
		{
			for (int j = 0; j < this.mSkill_PotionCnt.Length; j++)
			{
				if (this.mSkill_PotionCnt[j] > 0)
				{
					this.doReleaseLevelExp();
					break;
				}
			}
			this.IsTouch = false;
			return;
		}
		int nextSkillExp = this.mHero.GetNextSkillExp(idx, this.mHero.mSkillLevel[idx]);
		int maxSkillExp = this.mHero.GetMaxSkillExp(idx);
		// At max level the buttons are hidden and the hold ends, committing any pending potions.
		if (nextSkillExp == -1)
		{
			this.mBtnLevelUp[idx].SetActive(false);
			this.FullLevelUpButton[idx].SetActive(false);
			for (int k = 0; k < this.mSkill_PotionCnt.Length; k++)
			{
				if (this.mSkill_PotionCnt[k] > 0)
				{
					this.doReleaseLevelExp();
					break;
				}
			}
			this.IsTouch = false;
			return;
		}
		this.mAccelator++;
		if (this.mAccelator > MAX_ACCELATOR)
		{
			this.mAccelator = MAX_ACCELATOR;
		}
		// Integer truncation gives 1 potion for ticks 1-9, 2 for 10-19, 3 for 20-29 and 4 from
		// tick 30 on.
		int accelBonus = (int)(this.mAccelator * 0.1f);
		int potionCnt = 1 + accelBonus;
		if (this.mSkill_Item_Cnt >= potionCnt)
		{
			this.mHero.mSkillExp[idx] += SKILL_POTION_EXP * potionCnt;
			this.mSkill_PotionCnt[idx] += potionCnt;
			this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount -= potionCnt;
			// Experience past the cap is refunded: saved value 8, cap 10 and 4 potions pending
			// give 12, clamped to 10; overflow 8 + 4 - 10 = 2 goes back to the items, leaving 2
			// pending.
			if (this.mHero.mSkillExp[idx] > maxSkillExp)
			{
				this.mHero.mSkillExp[idx] = maxSkillExp;
				int overflow = this.mOri_Skill_Exp[idx] + this.mSkill_PotionCnt[idx] - maxSkillExp;
				this.mSkill_PotionCnt[idx] -= overflow;
				this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount += overflow;
			}
		}
		else
		{
			// Fewer items than the tick wants: all that remain are spent, so the next UpdateStatus
			// reads 0 and the next tick commits.
			this.mHero.mSkillExp[idx] += SKILL_POTION_EXP * this.mSkill_Item_Cnt;
			this.mSkill_PotionCnt[idx] += this.mSkill_Item_Cnt;
			this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount -= this.mSkill_Item_Cnt;
		}
		int skillExp = this.mHero.mSkillExp[idx];
		// At most one level is gained per tick; later ticks compare against the new level's
		// threshold.
		if (skillExp >= nextSkillExp)
		{
			this.ShowSkillLevelUpPlay(idx);
			if (cTutorialManager.Instance.IsTutorial())
			{
				// During the tutorial a level-up is committed at once and the tutorial focus moves
				// on.
				this.doReleaseLevelExp();
				cDelegateManager.Instance.RunDelegate("tutorial_focus_click", true);
			}
		}
		this.UpdateStatus();
	}
	/// <summary>
	/// Raises the level locally only; Result later overwrites it with the server's values.
	/// </summary>
	private void ShowSkillLevelUpPlay(int idx)
	{
		this.mHero.mSkillLevel[idx]++;
		this.SoundSkillLevUpPlay();
		base.StartCoroutine(this.ieShowSkillLevelUp(idx));
	}
	private void doReleaseLevelExp()
	{
		// The accelerator is reset even when nothing is held, so the next hold starts at 1 potion
		// per tick.
		this.mAccelator = 0;
		if (!this.IsTouch)
		{
			return;
		}
		int pendingPotionCnt = this.mSkill_PotionCnt[0] + this.mSkill_PotionCnt[1] + this.mSkill_PotionCnt[2] + this.mSkill_PotionCnt[3];
		if (pendingPotionCnt <= 0)
		{
			this.IsTouch = false;
			return;
		}
		this.IsTouch = false;
		this.UseMercenarySkillPotion();
	}
	private void SoundSkillLevUpPlay()
	{
		ESoundManager.Instance.Play(39, false);
	}
	/// <summary>
	/// The tutorial hero is settled locally from skill slot 0 alone: the other slots go back to
	/// level 1 with no experience, and the current item count is kept.
	/// </summary>
	private void UseMercenarySkillPotion()
	{
		if (this.mHero.hero_no == cTutorialManager.TUTORIAL_HERO_NO)
		{
			this.Result(this.mHero.mSkillLevel[0], 1, 1, 1, this.mHero.mSkillExp[0], 0, 0, 0, 0, this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount);
		}
		else
		{
			ScreenLock.Instance.LockNetwork();
			// The screen stays locked until the request finishes; on success the labels and gauges
			// are refreshed from the values Result stored.
			Protocol.OnFinish = delegate(bool is_success)
			{
				ScreenLock.Instance.UnLock();
				if (is_success)
				{
					this.UpdateStatus();
				}
			};
			Protocol.UseHeroSkillPotion(this.mHero.hero_no, this.mSkill_PotionCnt, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultUseMercenarySkillPotion), cNetworkManager.ERetryType.ForceRetry));
		}
	}
	/// <summary>
	/// On failure the local changes are rolled back; a global error moves the network queue on with
	/// 0 at once, and other errors wait for the popup's OK. On success the server's values replace
	/// the local ones and the queue moves on with 1.
	/// </summary>
	private void ResultUseMercenarySkillPotion(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			this.RefreshSkillInfo();
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
				{
					next_step_callback(0);
				};
			}
		}
		else
		{
			LitJson.JsonData resultJson = res.ResultJson;
			int skill_1_level = Util.ParseInt(resultJson["skill_1_level"]);
			// Levels of 0 or below, including missing values, are stored as 1.
			if (skill_1_level <= 0)
			{
				skill_1_level = 1;
			}
			int skill_2_level = Util.ParseInt(resultJson["skill_2_level"]);
			if (skill_2_level <= 0)
			{
				skill_2_level = 1;
			}
			int skill_3_level = Util.ParseInt(resultJson["skill_3_level"]);
			if (skill_3_level <= 0)
			{
				skill_3_level = 1;
			}
			int skill_4_level = Util.ParseInt(resultJson["skill_4_level"]);
			if (skill_4_level <= 0)
			{
				skill_4_level = 1;
			}
			int skill_1_exp = Util.ParseInt(resultJson["skill_1_exp"]);
			int skill_2_exp = Util.ParseInt(resultJson["skill_2_exp"]);
			int skill_3_exp = Util.ParseInt(resultJson["skill_3_exp"]);
			int skill_4_exp = Util.ParseInt(resultJson["skill_4_exp"]);
			int used_potion_item_cnt = 0;
			if (((System.Collections.IDictionary)resultJson).Contains("used_potion_item_cnt"))
			{
				used_potion_item_cnt = Util.ParseInt(resultJson["used_potion_item_cnt"]);
			}
			// -1 tells Result to keep the local item count when the server omits the field.
			int current_potion_item_cnt = -1;
			if (((System.Collections.IDictionary)resultJson).Contains("current_potion_item_cnt"))
			{
				current_potion_item_cnt = Util.ParseInt(resultJson["current_potion_item_cnt"]);
			}
			this.Result(skill_1_level, skill_2_level, skill_3_level, skill_4_level, skill_1_exp, skill_2_exp, skill_3_exp, skill_4_exp, used_potion_item_cnt, current_potion_item_cnt);
			next_step_callback(1);
		}
	}
	/// <summary>
	/// The server values become both the hero's state and the new saved baseline, and pending
	/// counts are cleared so they are not sent or refunded again.
	/// </summary>
	private void Result(int skill_1_level, int skill_2_level, int skill_3_level, int skill_4_level, int skill_1_exp, int skill_2_exp, int skill_3_exp, int skill_4_exp, int used_potion_item_cnt, int current_potion_item_cnt = -1)
	{
		this.mHero.mSkillLevel[0] = skill_1_level;
		this.mHero.mSkillLevel[1] = skill_2_level;
		this.mHero.mSkillLevel[2] = skill_3_level;
		this.mHero.mSkillLevel[3] = skill_4_level;
		this.mHero.mSkillExp[0] = skill_1_exp;
		this.mHero.mSkillExp[1] = skill_2_exp;
		this.mHero.mSkillExp[2] = skill_3_exp;
		this.mHero.mSkillExp[3] = skill_4_exp;
		this.mOri_Skill_Level[0] = skill_1_level;
		this.mOri_Skill_Level[1] = skill_2_level;
		this.mOri_Skill_Level[2] = skill_3_level;
		this.mOri_Skill_Level[3] = skill_4_level;
		this.mOri_Skill_Exp[0] = skill_1_exp;
		this.mOri_Skill_Exp[1] = skill_2_exp;
		this.mOri_Skill_Exp[2] = skill_3_exp;
		this.mOri_Skill_Exp[3] = skill_4_exp;
		if (current_potion_item_cnt >= 0)
		{
			this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount = current_potion_item_cnt;
		}
		for (int i = 0; i < this.mSkill_PotionCnt.Length; i++)
		{
			this.mSkill_PotionCnt[i] = 0;
		}
	}
	private void UpdateStatus()
	{
		if (this.mMain != null)
		{
			if (this.mMain.mHeroDetailInfo.SkillLevel_Item != null)
			{
				this.mSkill_Item_Cnt = this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount;
				this.mMain.mHeroDetailInfo.mSkillLevelItem.text = this.mMain.mHeroDetailInfo.SkillLevel_Item.mForm.name;
			}
			else
			{
				this.mSkill_Item_Cnt = 0;
			}
			this.mMain.mHeroDetailInfo.mSkillLevelItem_Cnt.text = this.mSkill_Item_Cnt.ToString("#,##0");
		}
		// The first gauge stands for all four. Coroutines cannot start on an inactive object, so
		// an inactive panel sets the gauges directly.
		if (this.mLevelGage[0] != null)
		{
			for (int i = 0; i < this.mLevelGage.Length; i++)
			{
				if (base.gameObject.activeInHierarchy)
				{
					base.StartCoroutine(this.UpdateGage(i));
				}
				else
				{
					this.mLevelGage[i].value = this.mHero.GetSkillExpPer(i);
				}
			}
		}
		this.SetSkillName();
	}
	/// <summary>
	/// Stopping any running tween keeps two tweens from driving one gauge. The duration 0.5 /
	/// mFactor (0.05 s at factor 10) keeps the gauge in step with fast ticks, and iTween sends each
	/// value to the UpdateGageN method named for this index.
	/// </summary>
	private IEnumerator UpdateGage(int index)
	{
		string update_string = string.Empty;
		switch (index)
		{
		case 0:
			update_string = "UpdateGage0";
			break;
		case 1:
			update_string = "UpdateGage1";
			break;
		case 2:
			update_string = "UpdateGage2";
			break;
		case 3:
			update_string = "UpdateGage3";
			break;
		}
		iTween.Stop(this.mLevelGage[index].gameObject);
		iTween.ValueTo(this.mLevelGage[index].gameObject, iTween.Hash(new object[]
		{
			"from",
			this.mLevelGage[index].value,
			"to",
			this.mHero.GetSkillExpPer(index),
			"time",
			0.5f / this.mFactor,
			"easetype",
			iTween.EaseType.linear,
			"onupdatetarget",
			base.gameObject,
			"onupdate",
			update_string
		}));
		yield return new WaitForSeconds(0f);
		yield break;
	}
	/// <summary>
	/// Tween receivers; they ignore updates once the gauge is gone.
	/// </summary>
	private void UpdateGage0(float v)
	{
		if (this.mLevelGage == null || this.mLevelGage[0] == null)
		{
			return;
		}
		this.mLevelGage[0].value = v;
	}
	private void UpdateGage1(float v)
	{
		if (this.mLevelGage == null || this.mLevelGage[1] == null)
		{
			return;
		}
		this.mLevelGage[1].value = v;
	}
	private void UpdateGage2(float v)
	{
		if (this.mLevelGage == null || this.mLevelGage[2] == null)
		{
			return;
		}
		this.mLevelGage[2].value = v;
	}
	private void UpdateGage3(float v)
	{
		if (this.mLevelGage == null || this.mLevelGage[3] == null)
		{
			return;
		}
		this.mLevelGage[3].value = v;
	}
	/// <summary>
	/// Rolls back an uncommitted level-up: pending potions return to the item count and levels and
	/// experience return to the saved values before the labels are rebuilt.
	/// </summary>
	private void RefreshSkillInfo()
	{
		for (int i = 0; i < this.mSkill_PotionCnt.Length; i++)
		{
			this.mMain.mHeroDetailInfo.SkillLevel_Item.mCount += this.mSkill_PotionCnt[i];
			this.mSkill_PotionCnt[i] = 0;
			this.mHero.mSkillLevel[i] = this.mOri_Skill_Level[i];
			this.mHero.mSkillExp[i] = this.mOri_Skill_Exp[i];
			if (this.mLevelGage[i] != null)
			{
				this.mLevelGage[i].value = this.mHero.GetSkillExpPer(i);
			}
		}
		this.UpdateStatus();
	}
	private IEnumerator ieShowSkillLevelUp(int _idx)
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Skill_LevelUpEffect");
		// Object slot 0 holds the leader skill, so hero skill slot _idx sits at _idx + 1.
		GameObject ui = NGUITools.AddChild(this.mSkillObj[_idx + 1].gameObject, prefab);
		ui.transform.localPosition = new Vector3(190f, 50f, 0f);
		this.mSkillLevelUpEffectList.Add(ui);
		this.LevelUpGageEffect[_idx].SetActive(false);
		this.LevelUpGageEffect[_idx].SetActive(true);
		// The list entry is removed before the effect is destroyed, so InitEffect never sees a
		// destroyed effect from this path.
		yield return new WaitForSeconds(1f);
		this.mSkillLevelUpEffectList.Remove(ui);
		UnityEngine.Object.Destroy(ui);
		yield break;
	}
	/// <summary>
	/// Rebuilds names, tooltips and level-up buttons from the hero's skill table. Skills are sorted
	/// by type; the n-th active skill fills UI slot 1 + n and hero slot n, and the n-th passive
	/// skill fills UI slot 3 + n and hero slot 2 + n.
	/// </summary>
	private void SetSkillName()
	{
		System.Collections.Generic.List<DataFormHeroSkill> heroSkillList = GameData.Instance.mHeroSkills.Gets(this.mHero.hero_info_no);
		DataSkill skillData = GameData.Instance.mSkills;
		System.Collections.Generic.List<DataFormSkill> activeSkillList = new System.Collections.Generic.List<DataFormSkill>();
		System.Collections.Generic.List<DataFormSkill> passiveSkillList = new System.Collections.Generic.List<DataFormSkill>();
		DataFormSkill leaderSkill = null;
		for (int i = 0; i < this.mbTooltipEnable.Length; i++)
		{
			this.mbTooltipEnable[i] = false;
		}
		for (int j = 0; j < heroSkillList.Count; j++)
		{
			DataFormSkill skillForm = skillData.Get(heroSkillList[j].skillInfoNo);
			if (skillForm.type == _dSKILL_TYPE_LEADER)
			{
				leaderSkill = skillForm;
			}
			else if (skillForm.type == _dSKILL_TYPE_ACTIVE)
			{
				activeSkillList.Add(skillForm);
				cBattleSkill.ESkillPatternMK2 skill_pattern = (cBattleSkill.ESkillPatternMK2)skillForm.skill_pattern;
				// j counts all of the hero's skills, not just active ones, so a distance label
				// follows the skill's position in that list; the length check skips any position
				// past the label array.
				if (j < this.lbl_SkillDistance.Length)
				{
					if (skillForm.IsMeleeSkill())
					{
						this.lbl_SkillDistance[j].text = DataString.Get("UI_LABEL_ZOOM_IN");
					}
					else if (skillForm.IsRangeSkill())
					{
						this.lbl_SkillDistance[j].text = DataString.Get("UI_LABEL_ZOOM_OUT");
					}
					else if (skillForm.IsBuff())
					{
						this.lbl_SkillDistance[j].text = DataString.Get("UI_TEXT_BATTLE_HELP_BUFF");
					}
					else if (skillForm.IsDebuff())
					{
						this.lbl_SkillDistance[j].text = DataString.Get("UI_TEXT_BATTLE_HELP_DEBUFF");
					}
					else
					{
						this.lbl_SkillDistance[j].text = string.Empty;
					}
				}
			}
			else if (skillForm.type == _dSKILL_TYPE_PASSIVE)
			{
				passiveSkillList.Add(skillForm);
			}
		}
		if (leaderSkill != null)
		{
			if (this.mSprLeader != null)
			{
				this.mSprLeader.gameObject.SetActive(true);
				this.mSprLeader.spriteName = leaderSkill.icon;
			}
			// The leader description always uses level 1.
			this.mTootips[0].text = leaderSkill.GetSkillDesc(1);
			this.mbTooltipEnable[0] = true;
			this.mLblSkillName[0].text = leaderSkill.name;
		}
		for (int k = 0; k < activeSkillList.Count; k++)
		{
			if (this.mSprActive[k] != null)
			{
				this.mSprActive[k].gameObject.SetActive(false);
			}
			string skillDesc = activeSkillList[k].GetSkillDesc(this.mHero.mSkillLevel[k]);
			string nextSkillDesc = activeSkillList[k].GetNextSkillDesc(this.mHero.mSkillLevel[k]);
			string maxSkillDesc = activeSkillList[k].GetSkillDesc(GameData.Instance.mSkillUp.GetMaxLevel(activeSkillList[k].skillInfoNo));
			// The static tooltip shows the max-level description; the progress tooltip below shows
			// the current and next levels.
			this.mTootips[1 + k].text = maxSkillDesc;
			this.mbTooltipEnable[1 + k] = true;
			if (this.mNextToolTips[1 + k] != null)
			{
				string levelText = string.Format(DataString.Get("UI_LABEL_CURRENT_SKILL_LEVEL"), this.mHero.mSkillLevel[k], GameData.Instance.mSkillUp.GetMaxLevel(activeSkillList[k].skillInfoNo));
				this.mNextToolTips[1 + k].SetData(LocalDefine.GetConcatString(new object[]
				{
					levelText,
					"\n",
					skillDesc
				}), nextSkillDesc);
				this.mLblSkillName[1 + k].text = "Lv" + this.mHero.mSkillLevel[k].ToString() + "  " + activeSkillList[k].name + this.CurrPointText(0 + k);
			}
			else
			{
				this.mLblSkillName[1 + k].text = activeSkillList[k].name;
			}
			int nextSkillExp = this.mHero.GetNextSkillExp(0 + k, this.mHero.mSkillLevel[0 + k]);
			if (this.mBtnLevelUp[k] != null && nextSkillExp != -1)
			{
				this.mBtnLevelUp[k].SetActive(true);
				this.FullLevelUpButton[k].SetActive(true);
			}
			else if (this.mBtnLevelUp[k] != null)
			{
				this.mBtnLevelUp[k].SetActive(false);
				this.FullLevelUpButton[k].SetActive(false);
			}
		}
		for (int l = 0; l < passiveSkillList.Count; l++)
		{
			if (this.mSprPassive[l] != null)
			{
				this.mSprPassive[l].gameObject.SetActive(false);
			}
			string skillDesc = passiveSkillList[l].GetSkillDesc(this.mHero.mSkillLevel[l + 2]);
			string nextSkillDesc = passiveSkillList[l].GetNextSkillDesc(this.mHero.mSkillLevel[l + 2]);
			string maxSkillDesc = passiveSkillList[l].GetSkillDesc(GameData.Instance.mSkillUp.GetMaxLevel(passiveSkillList[l].skillInfoNo));
			this.mTootips[3 + l].text = maxSkillDesc;
			this.mbTooltipEnable[3 + l] = true;
			if (this.mNextToolTips[3 + l] != null)
			{
				string levelText = string.Format(DataString.Get("UI_LABEL_CURRENT_SKILL_LEVEL"), this.mHero.mSkillLevel[l + 2], GameData.Instance.mSkillUp.GetMaxLevel(passiveSkillList[l].skillInfoNo));
				this.mNextToolTips[3 + l].SetData(LocalDefine.GetConcatString(new object[]
				{
					levelText,
					"\n",
					skillDesc
				}), nextSkillDesc);
				this.mLblSkillName[3 + l].text = "Lv" + this.mHero.mSkillLevel[2 + l].ToString() + "  " + passiveSkillList[l].name + this.CurrPointText(2 + l);
			}
			else
			{
				this.mLblSkillName[3 + l].text = passiveSkillList[l].name;
			}
			int nextSkillExp = this.mHero.GetNextSkillExp(2 + l, this.mHero.mSkillLevel[2 + l]);
			if (this.mBtnLevelUp[2 + l] != null && nextSkillExp != -1)
			{
				this.mBtnLevelUp[2 + l].SetActive(true);
				this.FullLevelUpButton[2 + l].SetActive(true);
			}
			else if (this.mBtnLevelUp[2 + l] != null)
			{
				this.mBtnLevelUp[2 + l].SetActive(false);
				this.FullLevelUpButton[2 + l].SetActive(false);
			}
		}
	}
	/// <summary>
	/// A next-point value of 0 marks max level; otherwise the text reads like " (3 / 10)".
	/// </summary>
	private string CurrPointText(int idx)
	{
		string result;
		if (this.mHero.GetSkillNextPoint(idx) == 0)
		{
			result = " (Lv Max)";
		}
		else
		{
			result = string.Concat(new object[]
			{
				" (",
				this.mHero.GetSkillCurrPoint(idx),
				" / ",
				this.mHero.GetSkillNextPoint(idx),
				")"
			});
		}
		return result;
	}
}
