/*
 * Shows one hero in a popup with a rotatable 3D model, a battle-type effect, a status graph, skill
 * and equipment tabs, and entry points to merge, evolution, level-up, upgrade, limit break,
 * enchant, costume and selling. The hero comes from the static field mHero, which must be set
 * before Start runs. Start caches the placement-group list and then calls UpdateUI, which builds
 * the actor and effect. Each sub-screen hides the main view and reuses its popup after the first
 * open. Most of them take doBack or showHeroDetailEquip as the way back. doBack destroys the
 * effect, unloads the actor, closes child popups and then closes this popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cHeroDetail : PopupRootType
{
	/// <summary>
	/// Passed through to mHeroDetailLayout by the OnChangeHeroCallback setter; carries the hero
	/// numbers before and after a change.
	/// </summary>
	public delegate void ChangeHeroDelegate(int old_hero_no, int new_hero_no);

	public GameObject mHeroPos;

	public GameObject mEffectPos;

	public GameObject mFireButtonObject;

	public Camera mHeroPersCamera;

	public Camera mEffectCamera;

	public Camera mEffect2Camera;

	public Camera mHeroCamera;

	public Camera mBGCamera;

	public GameObject mProductEquipBtn;

	public cActor mActor;

	public static int mIndex;

	private cActorManager mActorManager;

	private cUserInfo mUserInfo;

	/// <summary>
	/// Shared by every instance and read by nearly every method. Only Start and UpdateUI check it
	/// for null; the show, sound and upgrade methods dereference it directly.
	/// </summary>
	public static cHeroInfo mHero;

	public static int mSelectPlacementIdx;

	/// <summary>
	/// Reset to false by doBack whenever the popup closes.
	/// </summary>
	public static bool mbCompareChange;

	/// <summary>
	/// Read on each UpdateUI call to show or hide mChangeLeaderObject, so a caller can change it
	/// and then refresh.
	/// </summary>
	public static bool mbChangeLeaderButtonEnabled;

	public UILabel mLblHeroUpgradeOrLimitBreak;

	/// <summary>
	/// The sub-screen popups below are built from a prefab on first open and kept. Later opens
	/// reactivate the same object and call its setData again instead of building a new one.
	/// </summary>
	private GameObject mPopupHeroDetailMerge;

	private GameObject mPopupHeroDetailEvolution;

	private GameObject mPopupHeroDetailLevelUp;

	private GameObject mPopupHeroDetailUpgrade;

	private GameObject mPopupHeroDetailLimitBreak;

	private GameObject mPopupHeroDetailEquip;

	public GameObject mHeroDetailNameObject;

	public GameObject mHeroDetailLayoutObject;

	public GameObject mHeroDetailInfoObject;

	public cUIHeroDetailInfo_New mHeroDetailInfo;

	public cUIHeroDetailLayout mHeroDetailLayout;

	[HideInInspector]
	public cUIHeroDetailEquip mHeroDetailEquip;

	[HideInInspector]
	public cUIHeroDetailEquipEnchant mHeroDetailEquipEnchant;

	[HideInInspector]
	public cUIHeroDetailHeroList mHeroDetailHeroList;

	[HideInInspector]
	public cUIHeroDetailHeroList mHeroDetailHeroListEvolution;

	[HideInInspector]
	public cUIHeroDetailHeroUpgrade mHeroDetailHeroUpgrade;

	[HideInInspector]
	public cUIHeroDetailHeroLimitBreak mHeroDetailHeroLimitBreak;

	[HideInInspector]
	public cUIHeroDetailHeroEvolution mHeroDetailHeroEvolution;

	[HideInInspector]
	public cUIHeroDetailHeroList mHeroDetailHeroListLimitBreak;

	[HideInInspector]
	public cUIHeroDetailHeroList mHeroDetailHeroListMerge;

	[HideInInspector]
	public cUIHeroDetailHeroMerge mHeroDetailHeroMerge;

	[HideInInspector]
	public cUIHeroDetailEquipLayout mHeroDetailEquipLayout;

	[HideInInspector]
	public cUIHeroDetailEquipMerge mHeroDetailEquipMerge;

	[HideInInspector]
	public cUIHeroDetailEquipSocket mHeroDetailEquipSocket;

	[HideInInspector]
	public cUIHeroDetailHeroUpgrade_New mHeroDetailHeroUpgrade_New;

	[HideInInspector]
	public cUIHeroDetailMaterialList mHeroDetailMaterialListUpgrade;

	[HideInInspector]
	public cUIHeroDetailHeroLevelUp mHeroDetailHeroLevelUp;

	[HideInInspector]
	public cUIHeroLevelUpMaterialList mHeroLevelUpMaterialList;

	public cUIStatusGraph mStatusGraph;

	public GameObject mChangeLeaderObject;

	private cTutorialManager mTutorialManager;

	/// <summary>
	/// Created by UpdateUI only while null, so repeated refreshes keep the first effect; doBack
	/// destroys it.
	/// </summary>
	private GameObject mEffect;

	/// <summary>
	/// Filled in Start before the first UpdateUI, which needs it for the fire button check; calling
	/// UpdateUI before Start would find it null.
	/// </summary>
	private List<cHeroInfo> AllgroupHeroList;

	/// <summary>
	/// Starts true and is only read or written through IsCurrStatus in this class.
	/// </summary>
	private bool misCurrStatus = true;


	public bool IsCurrStatus
	{
		get
		{
			return this.misCurrStatus;
		}
		set
		{
			this.misCurrStatus = value;
		}
	}

	/// <summary>
	/// These three setters only forward to mHeroDetailLayout, so they need that reference assigned
	/// first; none of them has a getter.
	/// </summary>
	public PopupBase.ResultHandler OnChangeLeaderCallback
	{
		set
		{
			this.mHeroDetailLayout.OnChangeLeaderCallback = value;
		}
	}

	public cHeroDetail.ChangeHeroDelegate OnChangeHeroCallback
	{
		set
		{
			this.mHeroDetailLayout.OnChangeHeroCallback = value;
		}
	}

	public cHeroRemoveDeckController.HeroRemoveDeckDelegate OnAfterRemoveAllDeckCallback
	{
		set
		{
			this.mHeroDetailLayout.OnAfterRemoveAllDeckCallback = value;
		}
	}

	public override void Awake()
	{
		// The dark background flag is cleared before the base Awake runs.
		this.mbUseDarkBG = false;
		base.Awake();
	}

	/// <summary>
	/// Order matters: the group list is cached before UpdateUI reads it, and input is locked
	/// without an image until the WaitFrameDrop callback unlocks it and signals CreateFinished.
	/// </summary>
	public override void Start()
	{
		base.Start();
		this.mTutorialManager = cTutorialManager.Instance;
		this.AllgroupHeroList = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		if (cHeroDetail.mHero != null)
		{
			// Clears the new-content marker for this hero's number under the Hero content type.
			cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Hero, new int[]
			{
				cHeroDetail.mHero.hero_no
			});
		}
		this.UpdateUI();
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate
		{
			ScreenLock.Instance.UnLock();
			this.CreateFinished();
		});
	}

	/// <summary>
	/// Refreshes the whole main view from mHero. If mHero is null, only the change-leader toggle
	/// and the two cached singletons are updated.
	/// </summary>
	public void UpdateUI()
	{
		if (cHeroDetail.mbChangeLeaderButtonEnabled)
		{
			this.mChangeLeaderObject.SetActive(true);
		}
		else
		{
			this.mChangeLeaderObject.SetActive(false);
		}
		this.mActorManager = cActorManager.Instance;
		this.mUserInfo = GlobalData.Instance.UserInfo;
		if (cHeroDetail.mHero != null)
		{
			this.showHeroDetailInfo(true);
			this.makeActor(cHeroDetail.mHero);
			// The same limit-break-or-upgrade label choice is repeated in showHeroDetailEquip and
			// showHeroDetailInfo, so all three stay in step.
			if (cHeroDetail.mHero.LevelInfo.IsPossibleLimitBreak)
			{
				this.mLblHeroUpgradeOrLimitBreak.text = DataString.Get("UI_LABEL_HERO_LIMITBREAK");
			}
			else
			{
				this.mLblHeroUpgradeOrLimitBreak.text = DataString.Get("UI_LABEL_HERO_DETAIL_UPGRADE");
			}
			// The effect type comes from the hero's battle type and sits 0.2 units along x under
			// mEffectPos, on the effect camera's layer. Because it is built only once, a later
			// hero change through UpdateUI keeps the existing effect.
			if (this.mEffect == null)
			{
				this.mEffect = this.MakeEffect(cHeroDetail.mHero.getEffectBattleType(), this.mEffectCamera.gameObject, this.mEffectPos, 0.2f, 0f, 0f);
			}
			this.mStatusGraph.SetData(0, cHeroDetail.mHero);
			this.mHeroDetailInfo.mHeroDetailSkill.setData(cHeroDetail.mHero, this);
			List<cHeroInfo> infinityTowerGroupHeroInfoList = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();
			// The fire button shows only when the hero is in neither the placement groups nor the
			// infinity tower groups; membership in either one hides it.
			this.mFireButtonObject.SetActive(!this.AllgroupHeroList.Contains(cHeroDetail.mHero) && !infinityTowerGroupHeroInfoList.Contains(cHeroDetail.mHero));
			// Every refresh resets the tabs to the info tab, with skill and equipment off.
			this.mHeroDetailInfo.mTapInfo.SetActive(true);
			this.mHeroDetailInfo.mTapSkill.SetActive(false);
			this.mHeroDetailInfo.mTapEquip.SetActive(false);
		}
	}

	/// <summary>
	/// Restores the main view and switches to the equipment tab. The equipment popups, the recipe
	/// popup and the unequipped-slot paths use it as their return target.
	/// </summary>
	public void showHeroDetailEquip()
	{
		if (cHeroDetail.mHero.LevelInfo.IsPossibleLimitBreak)
		{
			this.mLblHeroUpgradeOrLimitBreak.text = DataString.Get("UI_LABEL_HERO_LIMITBREAK");
		}
		else
		{
			this.mLblHeroUpgradeOrLimitBreak.text = DataString.Get("UI_LABEL_HERO_DETAIL_UPGRADE");
		}
		this.mHeroPos.SetActive(true);
		this.mHeroDetailNameObject.SetActive(true);
		this.mHeroDetailLayoutObject.SetActive(true);
		this.mHeroDetailInfoObject.SetActive(true);
		this.mHeroDetailInfo.DoShowTapEquip();
		this.mEffectPos.SetActive(true);
		this.mHeroDetailLayout.CompareBtnSwitch = true;
		this.mHeroDetailLayout.doOpenHeroCompare();
		// Pins the hero compare button to local x = -598 after doOpenHeroCompare;
		// showHeroDetailInfo does the same.
		this.mHeroDetailLayout.mBtnHeroCompare.transform.localPosition = new Vector3(-598f, 0f, 0f);
	}

	/// <summary>
	/// With bFirst true, the info and layout panels receive the hero through SetData. With bFirst
	/// false, they only redraw from data they already hold, so a changed mHero needs the true path.
	/// </summary>
	public void showHeroDetailInfo(bool bFirst = false)
	{
		if (cHeroDetail.mHero.LevelInfo.IsPossibleLimitBreak)
		{
			this.mLblHeroUpgradeOrLimitBreak.text = DataString.Get("UI_LABEL_HERO_LIMITBREAK");
		}
		else
		{
			this.mLblHeroUpgradeOrLimitBreak.text = DataString.Get("UI_LABEL_HERO_DETAIL_UPGRADE");
		}
		this.mHeroPos.SetActive(true);
		this.mHeroDetailNameObject.SetActive(true);
		this.mHeroDetailLayoutObject.SetActive(true);
		this.mHeroDetailInfoObject.SetActive(true);
		if (bFirst)
		{
			this.mHeroDetailInfo.SetData(this, cHeroDetail.mHero);
			this.mHeroDetailLayout.setData(this, cHeroDetail.mHero);
		}
		else
		{
			this.mHeroDetailInfo.doShowTapInfo();
			this.mHeroDetailInfo.updateStatus();
			this.mHeroDetailLayout.updateData();
		}
		this.mEffectPos.SetActive(true);
		this.mHeroDetailLayout.CompareBtnSwitch = true;
		this.mHeroDetailLayout.doOpenHeroCompare();
		this.mHeroDetailLayout.mBtnHeroCompare.transform.localPosition = new Vector3(-598f, 0f, 0f);
	}

	/// <summary>
	/// Hides the main view and shows the shared equipment popup in mode 1 under the popup event
	/// handler.
	/// </summary>
	public void showEquipItemEnchant(cEquipInfo equip_base, bool bHideEquipBase)
	{
		this.mHeroPos.SetActive(false);
		this.mHeroDetailInfoObject.SetActive(false);
		this.mHeroDetailLayoutObject.SetActive(false);
		this.mHeroDetailNameObject.SetActive(false);
		if (this.mPopupHeroDetailEquip != null)
		{
			this.mPopupHeroDetailEquip.SetActive(true);
		}
		else
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEquip");
			this.mPopupHeroDetailEquip = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		}
		cPopupHeroDetailEquip ui = this.mPopupHeroDetailEquip.GetComponent<cPopupHeroDetailEquip>();
		// After each enchant the callback checks the level. For example, mEnchant 3 reopens this
		// screen with the base item hidden, while mEnchant 5 or more closes the popup and returns
		// to the equipment tab.
		ui.setDataEnchant(this, cHeroDetail.mHero, 1, equip_base, bHideEquipBase, delegate
		{
			if (equip_base.mEnchant >= 5)
			{
				ui.ClosePopup();
				this.showHeroDetailEquip();
			}
			else
			{
				this.showEquipItemEnchant(equip_base, true);
			}
		});
		this.mEffectPos.SetActive(false);
	}

	/// <summary>
	/// Uses the same equipment popup object as enchant, but in mode 2; its callback always returns
	/// to the equipment tab.
	/// </summary>
	public void showEquipItemMerge(cEquipInfo equip_base, bool bHideEquipBase)
	{
		this.mHeroPos.SetActive(false);
		this.mHeroDetailInfoObject.SetActive(false);
		this.mHeroDetailLayoutObject.SetActive(false);
		this.mHeroDetailNameObject.SetActive(false);
		if (this.mPopupHeroDetailEquip != null)
		{
			this.mPopupHeroDetailEquip.SetActive(true);
		}
		else
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEquip");
			this.mPopupHeroDetailEquip = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		}
		cPopupHeroDetailEquip equipPopup = this.mPopupHeroDetailEquip.GetComponent<cPopupHeroDetailEquip>();
		equipPopup.setDataMerge(this, cHeroDetail.mHero, 2, equip_base, bHideEquipBase, delegate
		{
			this.showHeroDetailEquip();
		});
		this.mEffectPos.SetActive(false);
	}

	/// <summary>
	/// Runs its checks in order and stops at the first one that fails. Grade 6 or above is refused.
	/// Next come strengthen level below 5 or level below the basic maximum. Last are
	/// placement-group, infinity-tower, posting or inactive heroes. For example, a grade 5 hero at
	/// strengthen 5 and level equal to MaxBasicLevel passes the first two checks.
	/// </summary>
	public void showHeroMerge()
	{
		if (cHeroDetail.mHero.hero_data.grade >= 6)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_MERGE_NOTHING2"), Popup.Type.OK);
			return;
		}
		if (cHeroDetail.mHero.UpgradeLevelInfo.mCurrStrengthenLevel < 5 || cHeroDetail.mHero.LevelInfo.Level < cHeroDetail.mHero.LevelInfo.MaxBasicLevel)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_MERGE_NOTHING"), Popup.Type.OK);
			return;
		}
		List<cHeroInfo> allGroupHeroInfoList = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		if (allGroupHeroInfoList.Contains(cHeroDetail.mHero))
		{
			// The three group, tower and posting checks all show the same message, with an empty
			// OK handler.
			Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_HEROBASE_GROUP_CONTAIN"), Popup.Type.OK).clickOk = delegate
			{
			};
			return;
		}
		List<cHeroInfo> infinityTowerGroupHeroInfoList = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();
		if (infinityTowerGroupHeroInfoList.Contains(cHeroDetail.mHero))
		{
			Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_HEROBASE_GROUP_CONTAIN"), Popup.Type.OK).clickOk = delegate
			{
			};
			return;
		}
		if (cNewLandManager.Instance.IsContainPostingHero(cHeroDetail.mHero.hero_no) || cHeroDetail.mHero.IsNoneActive())
		{
			Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_HEROBASE_GROUP_CONTAIN"), Popup.Type.OK).clickOk = delegate
			{
			};
			return;
		}
		this.mHeroPos.SetActive(false);
		this.mHeroDetailNameObject.SetActive(false);
		this.mHeroDetailLayoutObject.SetActive(false);
		this.mHeroDetailInfoObject.SetActive(false);
		if (this.mPopupHeroDetailMerge != null)
		{
			this.mPopupHeroDetailMerge.SetActive(true);
		}
		else
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroMerge");
			// Unlike the equipment popup, this one is added with a null parent.
			this.mPopupHeroDetailMerge = NGUITools.AddChild(null, prefab);
		}
		cPopupHeroDetailHeroMerge mergePopup = this.mPopupHeroDetailMerge.GetComponent<cPopupHeroDetailHeroMerge>();
		// doBack is passed as the finish delegate, so finishing a merge closes this whole detail
		// popup as well.
		mergePopup.setData(this, cHeroDetail.mHero, cHeroListFeedback.FEEDBACK_TYPE_HERO_MERGE, new cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate(this.doBack));
		this.mEffectPos.SetActive(false);
	}

	/// <summary>
	/// Needs an evolution entry for the hero's info number and hero data for the evolved form. A
	/// target whose status is "U" is refused with its own message. Passing all checks also hides
	/// the perspective and background cameras.
	/// </summary>
	public void showHeroEvolution()
	{
		DataFormHeroEvo dataFormHeroEvo = GameData.Instance.mHeroEvo.Get(cHeroDetail.mHero.hero_info_no);
		if (dataFormHeroEvo == null)
		{
			Popup.Show(DataString.Get("UI_LABEL_HERO_DETAIL_EVOLUTION"), DataString.Get("UI_LABEL_EVOLUTION_NOTHING"), Popup.Type.OK);
			return;
		}
		DataFormHero dataFormHero = cDataUtil.GetDataFormHero(dataFormHeroEvo.evoHeroInfoNo);
		if (dataFormHero == null)
		{
			Popup.Show(DataString.Get("UI_LABEL_HERO_DETAIL_EVOLUTION"), DataString.Get("UI_LABEL_EVOLUTION_NOTHING"), Popup.Type.OK);
			return;
		}
		if (dataFormHero.status == "U")
		{
			Popup.Show(DataString.Get("UI_LABEL_HERO_DETAIL_EVOLUTION"), DataString.Get("UI_LABEL_EVOLUTION_HERO_UPDATE"));
			return;
		}
		this.mHeroPos.SetActive(false);
		this.mHeroDetailNameObject.SetActive(false);
		this.mHeroDetailLayoutObject.SetActive(false);
		this.mHeroDetailInfoObject.SetActive(false);
		this.mHeroPersCamera.gameObject.SetActive(false);
		this.mBGCamera.gameObject.SetActive(false);
		if (this.mPopupHeroDetailEvolution != null)
		{
			this.mPopupHeroDetailEvolution.SetActive(true);
		}
		else
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEvolution");
			this.mPopupHeroDetailEvolution = NGUITools.AddChild(null, prefab);
		}
		cPopupHeroDetailEvolution evolutionPopup = this.mPopupHeroDetailEvolution.GetComponent<cPopupHeroDetailEvolution>();
		evolutionPopup.setData(this, cHeroDetail.mHero, cHeroListFeedback.FEEDBACK_TYPE_HERO_EVOLUTION, dataFormHeroEvo, new cPopupHeroDetailEvolutionPlay.showHeroDetailEvolutionDelegate(this.doBack));
		this.mEffectPos.SetActive(false);
	}

	/// <summary>
	/// Besides the main view, hides the perspective, background and second effect cameras before
	/// opening the level-up popup.
	/// </summary>
	public void ShowHeroLevelUp()
	{
		this.mHeroPos.SetActive(false);
		this.mHeroDetailNameObject.SetActive(false);
		this.mHeroDetailLayoutObject.SetActive(false);
		this.mHeroDetailInfoObject.SetActive(false);
		this.mHeroPersCamera.gameObject.SetActive(false);
		this.mBGCamera.gameObject.SetActive(false);
		this.mEffect2Camera.gameObject.SetActive(false);
		if (this.mPopupHeroDetailLevelUp != null)
		{
			this.mPopupHeroDetailLevelUp.SetActive(true);
		}
		else
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroLevelUp");
			this.mPopupHeroDetailLevelUp = NGUITools.AddChild(null, prefab);
		}
		cPopupHeroDetailHeroLevelUp levelUpPopup = this.mPopupHeroDetailLevelUp.GetComponent<cPopupHeroDetailHeroLevelUp>();
		levelUpPopup.SetData(this, cHeroDetail.mHero);
		this.mEffectPos.SetActive(false);
	}

	/// <summary>
	/// Hides the same three cameras as level-up and opens the upgrade popup, passing only this and
	/// the hero.
	/// </summary>
	public void showHeroUpgrade()
	{
		this.mHeroPos.SetActive(false);
		this.mHeroDetailNameObject.SetActive(false);
		this.mHeroDetailLayoutObject.SetActive(false);
		this.mHeroDetailInfoObject.SetActive(false);
		this.mHeroPersCamera.gameObject.SetActive(false);
		this.mBGCamera.gameObject.SetActive(false);
		this.mEffect2Camera.gameObject.SetActive(false);
		if (this.mPopupHeroDetailUpgrade != null)
		{
			this.mPopupHeroDetailUpgrade.SetActive(true);
		}
		else
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroUpgrade_New");
			this.mPopupHeroDetailUpgrade = NGUITools.AddChild(null, prefab);
		}
		cPopupHeroDetailHeroUpgrade_New upgradePopup = this.mPopupHeroDetailUpgrade.GetComponent<cPopupHeroDetailHeroUpgrade_New>();
		upgradePopup.SetData(this, cHeroDetail.mHero);
		this.mEffectPos.SetActive(false);
	}

	/// <summary>
	/// Leaves the cameras on, unlike evolution, level-up and upgrade.
	/// </summary>
	public void showHeroLimitBreak()
	{
		this.mHeroPos.SetActive(false);
		this.mHeroDetailNameObject.SetActive(false);
		this.mHeroDetailLayoutObject.SetActive(false);
		this.mHeroDetailInfoObject.SetActive(false);
		if (this.mPopupHeroDetailLimitBreak != null)
		{
			this.mPopupHeroDetailLimitBreak.SetActive(true);
		}
		else
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroLimitBreak");
			this.mPopupHeroDetailLimitBreak = NGUITools.AddChild(null, prefab);
		}
		cPopupHeroDetailHeroLimitBreak limitBreakPopup = this.mPopupHeroDetailLimitBreak.GetComponent<cPopupHeroDetailHeroLimitBreak>();
		limitBreakPopup.setData(this, cHeroDetail.mHero, cHeroListFeedback.FEEDBACK_TYPE_HERO_LIMIT_BREAK);
		this.mEffectPos.SetActive(false);
	}

	/// <summary>
	/// Destroys any previous actor and unloads its resources, then loads the new hero synchronously
	/// so MakeActor can build it at once.
	/// </summary>
	public void makeActor(cHeroInfo hero)
	{
		if (this.mActor != null)
		{
			UnityEngine.Object.Destroy(this.mActor.gameObject);
			if (this.mActor.HeroData != null)
			{
				this.mActorManager.UnloadActor(this.mActor.HeroInfo.hero_data, this.mActor.HeroInfo.CostumeInfo.costume_info_no);
			}
			this.mActor = null;
		}
		this.mActorManager.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
		this.mActor = this.mActorManager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
		if (this.mActor != null)
		{
			this.mActor.SetBattleView(null);
			this.mActor.transform.parent = this.mHeroPos.transform;
			this.mActor.transform.localPosition = Vector3.zero;
			// A 180 degree turn about y makes the model face the viewer, and the layer is copied
			// from mHeroPos so the camera that renders mHeroPos also renders the model.
			this.mActor.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			NGUITools.SetLayer(this.mActor.gameObject, this.mHeroPos.layer);
			this.mActor.SetActorInfo(hero);
			GlobalData.TempSetScalePlacement(this.mActor);
			GlobalData.SetHeroDefaultShader(this.mActor);
			GlobalData.TempSetUseLightProbes(this.mActor, false);
			// Forwards clicks and drags on the model to this object, which makes OnClick and
			// OnDrag below fire. The collider spans local y 0.2 to 1.8, from its center of 1 and
			// height of 1.6.
			UIForwardEvents forwardEvents = this.mActor.gameObject.AddComponent<UIForwardEvents>();
			forwardEvents.target = base.gameObject;
			forwardEvents.onClick = (forwardEvents.onDrag = true);
			BoxCollider boxCollider = this.mActor.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 1f, 0f);
			boxCollider.size = new Vector3(1f, 1.6f, 1f);
		}
		// Scheduled even when MakeActor returned null; startAnimation then only loads sounds.
		base.Invoke("startAnimation", 0.5f);
	}

	/// <summary>
	/// Preloads the hero's sounds before playing the victory motion, so its sound events can find
	/// their clips.
	/// </summary>
	private void startAnimation()
	{
		this.HeroSoundLoad();
		if (this.mActor != null)
		{
			this.mActor.Victory(true);
		}
	}

	/// <summary>
	/// Walks every event of every animation key for the hero's animation info. For each event it
	/// loads whichever of the five sound parameters are present.
	/// </summary>
	private void HeroSoundLoad()
	{
		cDataAnimation animationData = GameData.Instance.mAnimationEvent.Get(cHeroDetail.mHero.hero_data.animation_info_no);
		if (animationData == null)
		{
			return;
		}
		string[] animationKeys = animationData.GetAnimationKeys();
		for (int i = 0; i < animationKeys.Length; i++)
		{
			DataFormAnimationEvent[] events = animationData.Get(animationKeys[i]);
			for (int j = 0; j < events.Length; j++)
			{
				string[] soundKeys = new string[]
				{
					"sound",
					"sound2",
					"sound3",
					"sound4",
					"sound5"
				};
				for (int k = 0; k < soundKeys.Length; k++)
				{
					if (events[j].param.Contains(soundKeys[k]))
					{
						string sound = (string)events[j].param[soundKeys[k]];
						this._LoadSoundImmediately(sound);
					}
				}
			}
		}
	}

	private void _LoadSoundImmediately(string sound)
	{
		// A value of "0", null or empty is treated as no sound and skipped.
		if (sound == "0" || string.IsNullOrEmpty(sound))
		{
			return;
		}
		ESoundManager.Instance.LoadAudioClip(sound);
	}

	/// <summary>
	/// Only single-touch drags rotate the model, about the down axis by delta.x degrees; a drag of
	/// 30 on x turns it 30 degrees.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		if (UICamera.touchCount == 1)
		{
			this.mHeroPos.transform.Rotate(Vector3.down, delta.x);
		}
	}

	/// <summary>
	/// Reached through UIForwardEvents on the actor. It assumes mActor is not null.
	/// </summary>
	public void OnClick()
	{
		this.mActor.randomAction();
	}

	/// <summary>
	/// Returns false while a level-up or skill level-up touch is still in progress. doBack and the
	/// equipment upgrade handlers then ignore the tap.
	/// </summary>
	public bool IsPossibleClickButton()
	{
		return !this.mHeroDetailInfo.IsLevUpTouch && !this.mHeroDetailInfo.mHeroDetailSkill.IsSkillLevUpTouch;
	}

	/// <summary>
	/// Returns at once while a level-up touch is busy, so the popup stays open. Otherwise it tears
	/// down the effect and actor, closes each open child popup, and calls the base close directly,
	/// because the ClosePopup override leads back here.
	/// </summary>
	public virtual void doBack()
	{
		if (!this.IsPossibleClickButton())
		{
			return;
		}
		this.mHeroPos.SetActive(false);
		cHeroDetail.mbCompareChange = false;
		if (this.mEffect != null)
		{
			UnityEngine.Object.Destroy(this.mEffect.gameObject);
		}
		if (this.mActorManager != null && this.mActor != null && this.mActor.HeroData != null)
		{
			this.mActorManager.UnloadActor(this.mActor.HeroInfo.hero_data, this.mActor.HeroInfo.CostumeInfo.costume_info_no);
		}
		if (this.mPopupHeroDetailMerge != null)
		{
			this.mPopupHeroDetailMerge.GetComponent<PopupBase>().ClosePopup();
		}
		if (this.mPopupHeroDetailEvolution != null)
		{
			this.mPopupHeroDetailEvolution.GetComponent<PopupBase>().ClosePopup();
		}
		if (this.mPopupHeroDetailUpgrade != null)
		{
			this.mPopupHeroDetailUpgrade.GetComponent<PopupBase>().ClosePopup();
		}
		if (this.mPopupHeroDetailLimitBreak != null)
		{
			this.mPopupHeroDetailLimitBreak.GetComponent<PopupBase>().ClosePopup();
		}
		if (this.mPopupHeroDetailEquip != null)
		{
			this.mPopupHeroDetailEquip.GetComponent<PopupBase>().ClosePopup();
		}
		base.ClosePopup();
	}

	/// <summary>
	/// A locked menu button only shows the unlock tooltip. Otherwise it opens the recipe chooser,
	/// which calls showHeroDetailEquip after it finishes.
	/// </summary>
	public void doProductEquipItem()
	{
		if (cLockMenuManager.Instance.IsLock(this.mProductEquipBtn))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_UNLOCK_TOOLTIP_MAKE_EQUIP"));
			return;
		}
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChoiceMakeRecipe");
		GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIChoiceMakeRecipe recipePopup = popupObject.GetComponent<cUIChoiceMakeRecipe>();
		recipePopup.PlayAfterCallback = new cPopupEquipMakingPlay.showHeroDetailEquipDelegate(this.showHeroDetailEquip);
	}

	/// <summary>
	/// Without a weapon, a hero numbered -999 outside the tutorial gets the cannot-equip alert, and
	/// any other hero goes to the equipment tab. With a weapon, the upgrade popup opens at position
	/// 0 with bHasHero true.
	/// </summary>
	private void doWeaponUpgrade()
	{
		if (!this.IsPossibleClickButton())
		{
			return;
		}
		cEquipInfo weapon = cHeroDetail.mHero.getWeapon();
		if (weapon == null)
		{
			if (!cTutorialManager.Instance.IsTutorial() && cHeroDetail.mHero.hero_no == -999)
			{
				Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_EQUIP_HERO"));
				return;
			}
			this.showHeroDetailEquip();
		}
		else
		{
			this.tryUpgradeEquipItem(0, weapon, true);
		}
	}

	/// <summary>
	/// Same flow as doWeaponUpgrade, for the armor slot.
	/// </summary>
	private void doArmorUpgrade()
	{
		if (!this.IsPossibleClickButton())
		{
			return;
		}
		cEquipInfo armor = cHeroDetail.mHero.getArmor();
		if (armor == null)
		{
			if (!cTutorialManager.Instance.IsTutorial() && cHeroDetail.mHero.hero_no == -999)
			{
				Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_EQUIP_HERO"));
				return;
			}
			this.showHeroDetailEquip();
		}
		else
		{
			this.tryUpgradeEquipItem(0, armor, true);
		}
	}

	/// <summary>
	/// Same flow as doWeaponUpgrade, for the accessory slot.
	/// </summary>
	private void DoAccessoryUpgrade()
	{
		if (!this.IsPossibleClickButton())
		{
			return;
		}
		cEquipInfo accessory = cHeroDetail.mHero.GetAccessory();
		if (accessory == null)
		{
			if (!cTutorialManager.Instance.IsTutorial() && cHeroDetail.mHero.hero_no == -999)
			{
				Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_EQUIP_HERO"));
				return;
			}
			this.showHeroDetailEquip();
		}
		else
		{
			this.tryUpgradeEquipItem(0, accessory, true);
		}
	}

	/// <summary>
	/// A character with no costumes gets the plain costume popup. Otherwise the costume-hero popup
	/// opens with the selected hero's current costume number, or 0 when no hero is selected.
	/// </summary>
	private void OnCostume()
	{
		if (!GameData.Instance.mCostume.IsExistCostume(cHeroDetail.mHero.hero_data.character_no))
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Costume");
			NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		}
		else
		{
			cCostumeManager.Instance.SetSelectHero(cHeroDetail.mHero);
			GameObject costumeHeroPrefab = LocalDefine.GetPopupPrefab("Popup_CostumeHero");
			GameObject popupObject = NGUITools.AddChild(null, costumeHeroPrefab);
			cUICostumeHero costumePopup = popupObject.GetComponent<cUICostumeHero>();
			if (cCostumeManager.Instance.IsSelectHero)
			{
				costumePopup.SetData(cCostumeManager.Instance.SelectHero.hero_data, cCostumeManager.Instance.SelectHero.CostumeInfo.costume_info_no);
			}
			else
			{
				costumePopup.SetData(cHeroDetail.mHero.hero_data, 0);
			}
			// On close, redraws the info tab and runs UpdateUI, which rebuilds the actor so a
			// changed costume appears.
			costumePopup.prevCloseCallback = delegate
			{
				this.showHeroDetailInfo(false);
				this.UpdateUI();
			};
		}
	}

	/// <summary>
	/// Both OK and cancel only close the popup; the upgrade itself is left to
	/// cUIUpgradeEquipItemPopup. pos is not read here.
	/// </summary>
	public void tryUpgradeEquipItem(int pos, cEquipInfo equip, bool bHasHero = false)
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_UpgradeEquipItem");
		GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIUpgradeEquipItemPopup ui = popupObject.GetComponent<cUIUpgradeEquipItemPopup>();
		ui.SetData(this, equip, bHasHero);
		ui.clickOk = delegate
		{
			ui.ClosePopup();
		};
		ui.clickCancel = delegate
		{
			ui.ClosePopup();
		};
	}

	public void askSell(cEquipInfo equip)
	{
		// A locked item is refused before any popup opens.
		if (cAutoSellAndRegisterManager.Instance.IsLockEquip(equip.mEquipNo))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELL_EQUIP_LOCK"));
			return;
		}
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_AskSellEquipItem");
		GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIAskUpgradeEquipItemPopup ui = popupObject.GetComponent<cUIAskUpgradeEquipItemPopup>();
		ui.SetData(equip, this);
		ui.clickOk = delegate
		{
			ui.ClosePopup();
			// After OK, the sell notice fills the NAME and GOLD tokens with the item's display
			// name and sell cost, paired token-then-value in the array.
			Popup.Show(DataString.Get("UI_LABEL_EQUIP_ITEM_SELL"), DataString.Get("UI_LABEL_EQUIP_ITEM_SELL_DESC", new object[]
			{
				"<>NAME<>",
				equip.getUIName(),
				"<>GOLD<>",
				equip.GetSellCost()
			})).clickOk = delegate
			{
			};
		};
		ui.clickCancel = delegate
		{
			ui.ClosePopup();
		};
	}

	public void doShowHeroBoard()
	{
		Util.ShowHeroBoard(cHeroDetail.mHero.hero_data);
	}

	/// <summary>
	/// Instantiates the named effect and activates it. It takes its layer from _layerObj so the
	/// matching camera draws it, then parents it under _ParentObj at the given local offset.
	/// </summary>
	private GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
	{
		GameObject effectPrefab = cEffectManager.GetEffect(Eff_Name);
		GameObject effect = UnityEngine.Object.Instantiate(effectPrefab) as GameObject;
		effect.SetActive(true);
		NGUITools.SetLayer(effect, _layerObj.layer);
		effect.transform.parent = _ParentObj.transform;
		effect.transform.localPosition = new Vector3(_x, _y, _z);
		return effect;
	}

	/// <summary>
	/// Sends every close through doBack so the effect, actor and child popups are cleaned up first.
	/// </summary>
	public override void ClosePopup()
	{
		this.doBack();
	}

	protected override void onResume()
	{
		base.onResume();
		// The Unity null check on this catches a destroyed component, and the active check skips a
		// hidden popup.
		if (!(this != null) || !base.gameObject.activeInHierarchy)
		{
			return;
		}
		try
		{
			// Rebuilds the equipment list, sort, scroll view, counts and layout equipment data
			// when returning from another screen. Any exception is caught and discarded, so a
			// failed refresh leaves the earlier list on screen.
			this.mHeroDetailInfo.SetEquipList();
			this.mHeroDetailInfo.SortMenu.ReSortMenu();
			this.mHeroDetailInfo.MakeEquipScrollView(false);
			this.mHeroDetailInfo.SetUIEquipCount();
			this.mHeroDetailLayout.SetEquipUIData();
		}
		catch (Exception)
		{
		}
	}
}
