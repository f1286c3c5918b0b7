/*
 * Shows one hero's costumes in a popup. SetData loads every costume for the hero's character_no,
 * chooses the starting entry, builds the panel, sets the thumbnail callback and places a 3D actor
 * under HeroPos. mSelectIndex drives all of it: -1 means the basic look and 0..Count-1 is an entry
 * in mCostumeList. The arrow buttons step that index, and SetRefreshUI rebuilds the panel and the
 * actor. Buy, wear and visibility actions go through cCostumeManager queries and refresh only on a
 * SUCCESS result. The thumbnail opens a list of the user's heroes of the same character, and
 * picking one makes it cCostumeManager's selected hero.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUICostumeHero : PopupRootType {
	#region check global UI
	// Top Info Add
	public GameObject TopAddInfo; 
	// Thumbnail
	public cUICostumeThumbNail ThumbNail;
	#endregion

	#region local UI
	public GameObject HeroPos;
	// Costume
	public cUICostumeItem CostumeItem;
	// buy
	public GameObject HaveCostumeButton;
	public GameObject BuyCostumeButton;
	// enchant
	public GameObject EnchantButton;
	// wear
	public GameObject WearButton;
	public GameObject WearingButton;
	/// <summary>
	/// BuildUI sets this toggle to the inverse of is_visible on the user's copy of the costume the
	/// selected hero is wearing.
	/// </summary>
	public UIToggle CostumeVisible;
	// Select
	public GameObject CostumeUIParent;
	public GameObject HeroListParent;
	public GameObject LeftSelect;
	public GameObject RightSelect;
	// Possible Wear Costume Hero ScrollView
	public UIDraggablePanel2 WearHeroScrollView;
	#endregion

	#region private var
	// data
	DataFormHero  mHeroData;
	// actor
	cActor			mActor;
	// costume list
	List<DataFormCostume> mCostumeList;
	// select
	int mSelectIndex = -1;
	#endregion

	#region super function

	public override void Start() {
		base.Start();	//PopupBase : setting UI
		GameObject go = Util.makeTopAdd(TopAddInfo, MoneyCostType.DRAGON_ORB, true, true, MoneyCostType.AP);
		// The top bar is rescaled only when makeTopAdd returns an object.
		if (go != null)
			go.transform.localScale = Vector3.one;

	}
	#endregion

	#region public function
	public void SetData(DataFormHero hero_data, int costume_info_no = 0) {
		mHeroData = hero_data;
		// Every index in mSelectIndex is relative to this list, so it must be loaded before the
		// index is chosen.
		mCostumeList = GameData.Instance.mCostume.ToListByBaseHeroInfo(hero_data.character_no);

		// With no costumes the popup only shows a notice, and no UI, callback or actor is set up.
		if (mCostumeList.Count <= 0) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("Costume Empty!"));
			return;
		}		
	
		// The index must be set before BuildUI and MakeActor, because both read it. The actor must
		// exist before SetActorPos places it.
		SetSelectIndex(costume_info_no);
		BuildUI();
		SetCallback();
		MakeActor(hero_data);
		SetActorPos();
	}
	#endregion

	#region private function
	// 성장 영웅 선택
	void SetCallback() {
		ThumbNail.TouchThumbNailCallback = OnPossibleWearHeroList;
	}

	// 선택
	void SetSelectIndex(int costume_info_no) {
		// A costume_info_no of 0 or less selects the basic look. Otherwise the last list entry
		// with that number wins, so with info numbers [11, 12, 13] and 12 the index becomes 1.
		// With no match the index keeps its previous value.
		if (costume_info_no > 0) {		// 영웅 의상	
			for (int i = 0; i < mCostumeList.Count; ++i) {
				if (mCostumeList[i].costume_info_no == costume_info_no) {
					mSelectIndex = i;
				}
			}
		}
		else {							// 기본 의상
			mSelectIndex = -1;
		}
	}

	// 화면 설정
	void BuildUI() {
		// This reverses MakeWearHeroScrollView's switch back to the costume panel.
		CostumeUIParent.SetActive(true);
		HeroListParent.SetActive(false);

		ThumbNail.SetData(cCostumeManager.Instance.SelectHero);

		// 기본 의상
		if (mSelectIndex == -1) {
			// Nothing lies left of the basic look, so only the right arrow shows.
			LeftSelect.SetActive(false);
			RightSelect.SetActive(true);

			CostumeItem.SetDefault(mHeroData);
			BuyCostumeButton.SetActive(false);
			EnchantButton.SetActive(false);
			// Wear buttons appear only for a selected owned hero. The basic look counts as worn
			// when the hero's costume_info_no is 0 or less, so Wearing shows and Wear hides.
			if (cCostumeManager.Instance.IsSelectHero) {
				HaveCostumeButton.SetActive(true);
				WearButton.SetActive(cCostumeManager.Instance.SelectHero.CostumeInfo.costume_info_no > 0);
				WearingButton.SetActive(cCostumeManager.Instance.SelectHero.CostumeInfo.costume_info_no <= 0);
			}
			else {
				HaveCostumeButton.SetActive(false);
				WearButton.SetActive(false);
				WearingButton.SetActive(false);
			}
		}
		// 영웅 의상
		else if (mCostumeList.Count > 0) {
			DataFormCostume costumeData = mCostumeList[mSelectIndex];

			CostumeItem.SetData(mHeroData, costumeData);

			// Ownership chooses between the have mark and the buy button.
			bool is_have = cCostumeManager.Instance.IsHaveCostume(costumeData.costume_info_no);

			EnchantButton.SetActive(true);
			HaveCostumeButton.SetActive(is_have);
			BuyCostumeButton.SetActive(!is_have);
			// Wear shows for an owned costume the selected hero is not wearing, and Wearing shows
			// for the one it is.
			if (is_have && cCostumeManager.Instance.IsSelectHero) {
				WearButton.SetActive(cCostumeManager.Instance.SelectHero.CostumeInfo.costume_info_no != costumeData.costume_info_no);
				WearingButton.SetActive(cCostumeManager.Instance.SelectHero.CostumeInfo.costume_info_no == costumeData.costume_info_no);
				if (cCostumeManager.Instance.SelectHero.CostumeInfo.IsWearing) {
					tCostumeData costumeDataByUser = cCostumeManager.Instance.GetMyCostumeByInfoNo(cCostumeManager.Instance.SelectHero.CostumeInfo.costume_info_no);
					CostumeVisible.value = !costumeDataByUser.is_visible;
				}
			}
			else {
				WearButton.SetActive(false);
				WearingButton.SetActive(false);
			}
			
			LeftSelect.SetActive(true);
			// The right arrow hides on the last entry, so with 3 costumes it hides at index 2.
			RightSelect.SetActive(mSelectIndex != mCostumeList.Count - 1);
		}
	}
	// Actor Setting
	void MakeActor(DataFormHero hero_Data) {
		if (hero_Data == null)
			return;

		// The previous model is destroyed so that a refresh doesn't leave several actors under
		// HeroPos.
		if(mActor != null)
			GameObject.Destroy(mActor.gameObject);

		if (mSelectIndex == -1) {
			// Costume number 0 builds the actor in its basic look.
			mActor = cActorManager.Instance.MakeActor(hero_Data, cHeroInfo.GetBossType(hero_Data), 0, true);
		} else {
			mActor = cActorManager.Instance.MakeActor(hero_Data, cHeroInfo.GetBossType(hero_Data), mCostumeList[mSelectIndex].costume_info_no, true);
		}
		if( mActor == null )
			return;
		
		// The forwarder sends clicks and drags on the actor to this popup's OnClick and OnDrag.
		// The collider gives those events a surface to hit.
		UIForwardEvents forwardEvents = mActor.gameObject.AddComponent<UIForwardEvents>();
		forwardEvents.target = this.gameObject;
		forwardEvents.onClick = true;
		forwardEvents.onDrag = true;
		
		BoxCollider collider = mActor.gameObject.AddComponent<BoxCollider>();
		// The box is 1 by 1.6 by 1 and is centred one unit above the actor's origin.
		collider.center	= new Vector3(0, 1, 0);
		collider.size	= new Vector3(1, 1.6f, 1f);

		mActor.HeroInfo = new cHeroInfo(-1, hero_Data);
		mActor.Victory(false);
	}
	void SetActorPos() {
		if (mActor == null) {
			return;
		}
		cActor actor = mActor;
		if (actor != null) {
			// The actor is reparented under HeroPos and reset to its origin. It is turned 180
			// degrees about Y and moved, with its children, to HeroPos's layer.
			actor.transform.parent = HeroPos.transform;
			actor.transform.localPosition = Vector3.zero;
			actor.transform.localEulerAngles = new Vector3(0, 180, 0);
			actor.transform.localScale = Vector3.one;
			NGUITools.SetLayer(actor.gameObject, HeroPos.layer);
		}
			
	}
	// 재설정 가능한 흭득한 영웅 리스트
	void MakeWearHeroScrollView() {
		// Hides the costume panel and shows the hero list. BuildUI switches them back.
		CostumeUIParent.SetActive(false);
		HeroListParent.SetActive(true);

		// 보유중인 영웅 리스트
		List<cHeroInfo> possibleWearHeroList = GlobalData.Instance.UserInfo.GetHeroListWithBaseInfoNo(mHeroData.character_no);

		// The scroll view fills items by index from possibleWearHeroList. Only the item whose
		// hero_no matches the selected hero is highlighted.
		WearHeroScrollView.Init(possibleWearHeroList.Count
			, (item, index) => {
				cUIPossibleWearCostumeHeroListItem hero_item = item.Target.GetComponent<cUIPossibleWearCostumeHeroListItem>();
				hero_item.SetData(possibleWearHeroList[index]);
				// Touching an item runs OnSelectWearHero.
				hero_item.TouchItemCallback = OnSelectWearHero;

				// 선택 영웅 처리
				if (cCostumeManager.Instance.IsSelectHero) {
					if (hero_item.HeroInfo.hero_no == cCostumeManager.Instance.SelectHero.hero_no) {
						hero_item.SetActiveSelect(true);
					}
					else {
						hero_item.SetActiveSelect(false);
					}
				}
				else {
					hero_item.SetActiveSelect(false);
				}
			}
		);
	}

	/// <summary>
	/// Shared refresh for the arrows, buy, wear, visibility and hero selection. It leaves out
	/// SetCallback because that is wired once in SetData.
	/// </summary>
	void SetRefreshUI() {
		BuildUI();
		MakeActor(mHeroData);
		SetActorPos();
	}
	#endregion

	#region button click callback
	void OnRightCostume() {
		// Valid indexes run from -1 to Count-1. With 3 costumes, right stops at 2 and left stops
		// at -1.
		if (mSelectIndex >= mCostumeList.Count - 1) {
			return;
		}
		else {
			mSelectIndex++;
			SetRefreshUI();
		}	
	}

	void OnLeftCostume() {
		if (mSelectIndex <= -1) {
			return;
		}
		else {
			mSelectIndex--;
			SetRefreshUI();
		}	
	}

	void OnBuyCostume() { 
		// The basic look has no price and can't be bought.
		if (mSelectIndex == -1)
			return;

		// 구매시도가 가능한지 체크
		if (!IsPossibleBuyCostume())
			return;

		// The costume name replaces "<>NAME<>" in the question. The purchase query runs only after
		// OK.
		Popup.Show(DataString.Get("UI_TEXT_COSTUME"), DataString.Get("UI_TEXT_COSTUME_BUY_ASK", "<>NAME<>", mCostumeList[mSelectIndex].costume_name), Popup.Type.YESNO)
			.clickOk = delegate {
				// mSelectIndex is read when OK is pressed, not when the popup opens.
				cCostumeManager.Instance.QueryBuyCostume(mCostumeList[mSelectIndex].costume_info_no,
					delegate(cCostumeManager.EResult result) {
						if (result == cCostumeManager.EResult.SUCCESS) {
							SetRefreshUI();
						}
					}
				);
			};
	}

	// 의상 구매 가능 여부 확인
	bool IsPossibleBuyCostume() {
		// money_type and sale_cost are parallel price slots. Codes 1, 2 and 5 compare the slot's
		// cost with gold, star or dragon orb, and any other code is not checked. The first slot
		// the user can't afford shows its popup and returns false. For example, money_type [1]
		// with sale_cost [500] and 300 gold opens the gold charge popup.
		DataFormCostume costumeInfo = mCostumeList[mSelectIndex];
		if (costumeInfo == null)
			return false;

		for (int i = 0; i < costumeInfo.money_type.Length; ++i) {
			switch (costumeInfo.money_type[i]) {
				case 1:
					int gold = GlobalData.Instance.UserInfo.mGold;
					if(gold < costumeInfo.sale_cost[i]) {
						LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
						return false;
					}
					break;
				case 2:
					int star = GlobalData.Instance.UserInfo.mStar;
					if (star < costumeInfo.sale_cost[i]) {
						LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
						return false;
					}
					break;
				case 5:
					int dtag = GlobalData.Instance.UserInfo.mDragonOrb;
					if (dtag < costumeInfo.sale_cost[i]) {
						Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_DRAGONORB_INSUFFICIENT"));
						return false;
					}
					break;
				default:
					break;
			}
		}
		return true;
	}
	#endregion

	#region possible wear costume hero list callback
	void OnPossibleWearHeroList(cHeroInfo hero_info) {
		if (hero_info == null) {
			return;
		}

		// Thumbnail taps are ignored while the popup's animation is playing.
		if (GetComponent<Animation>().isPlaying)
			return;
		
		
		// 영웅 리스트 보여주기
		MakeWearHeroScrollView();
	}

	void OnSelectWearHero(cHeroInfo hero_info) {
		if (hero_info == null) {
			return;
		}
		
		// Switching hero replaces mHeroData. The selection then jumps to the costume that hero
		// wears, or to -1 if it wears none.
		mHeroData = hero_info.hero_data;

		cCostumeManager.Instance.SetSelectHero(hero_info);

		SetSelectIndex(hero_info.CostumeInfo.costume_info_no);
		SetRefreshUI();
	}
	#endregion

	#region wear, enchant, visible
	void OnWearCostume() {
		// Wearing or unsetting needs a selected owned hero.
		if(!cCostumeManager.Instance.IsSelectHero) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_COSTUME_NOT_OWN_HERO"));
			return;
		}

		// 기본 의상
		if (mSelectIndex == -1) {
			// Choosing the basic look removes the hero's current costume.
			cCostumeManager.Instance.QueryUnSetCostume(cCostumeManager.Instance.SelectHero.hero_no, 
				delegate(cCostumeManager.EResult result) {
					if (result == cCostumeManager.EResult.SUCCESS) {
						SetRefreshUI();
					}
				}
			);
		}
		// 영웅 의상
		else {
			tCostumeData costumeData = cCostumeManager.Instance.GetMyCostumeByInfoNo(mCostumeList[mSelectIndex].costume_info_no);
			if (costumeData == null)
				return;
			
			// 다른 영웅
			if (costumeData.use_mercenary_no > 0) {
				// The costume is first removed from the hero using it (use_mercenary_no). Then the
				// selected hero's own costume is removed if it has one, and finally the costume is
				// set. Each step runs only after the previous one reports SUCCESS, so any failure
				// ends the chain without a refresh.
				cCostumeManager.Instance.QueryUnSetCostume(costumeData.use_mercenary_no, 
					delegate(cCostumeManager.EResult result) {
						if (result == cCostumeManager.EResult.SUCCESS) {
							if (cCostumeManager.Instance.SelectHero.CostumeInfo.IsWearing) {
								cCostumeManager.Instance.QueryUnSetCostume(cCostumeManager.Instance.SelectHero.hero_no, 
									delegate(cCostumeManager.EResult result2) {
										if (result2 == cCostumeManager.EResult.SUCCESS) {
											cCostumeManager.Instance.QuerySetCostume(cCostumeManager.Instance.SelectHero.hero_no, costumeData.costume_no,
												delegate(cCostumeManager.EResult result3) {
													if (result3 == cCostumeManager.EResult.SUCCESS) {
														SetRefreshUI();
													}
												}
											);
										}
									}
								);
							}
							else {
								cCostumeManager.Instance.QuerySetCostume(cCostumeManager.Instance.SelectHero.hero_no, costumeData.costume_no,
									delegate(cCostumeManager.EResult result2) {
										if (result2 == cCostumeManager.EResult.SUCCESS) {
											SetRefreshUI();
										}
									}
								);
							}
						}	
					}
				);
			}
			// 일단 벗고 다시 입기
			else if (cCostumeManager.Instance.SelectHero.CostumeInfo.IsWearing) {
				// A hero already wearing another costume has it removed before the new one is set.
				cCostumeManager.Instance.QueryUnSetCostume(cCostumeManager.Instance.SelectHero.hero_no, 
					delegate(cCostumeManager.EResult result) {
						if (result == cCostumeManager.EResult.SUCCESS) {
							cCostumeManager.Instance.QuerySetCostume(cCostumeManager.Instance.SelectHero.hero_no, costumeData.costume_no,
								delegate(cCostumeManager.EResult result2) {
									if (result2 == cCostumeManager.EResult.SUCCESS) {
										SetRefreshUI();
									}
								}
							);
						}
					}
				);
			}
			// 그냥 입기
			else {
				// Nothing needs removing, so the costume is set directly.
				cCostumeManager.Instance.QuerySetCostume(cCostumeManager.Instance.SelectHero.hero_no, costumeData.costume_no,
					delegate(cCostumeManager.EResult result) {
						if (result == cCostumeManager.EResult.SUCCESS) {
							SetRefreshUI();
						}
					}
				);
			}
		}
	}

	void OnEnchantCostume() {
		if (mSelectIndex == -1)
			return;

		tCostumeData costumeData = cCostumeManager.Instance.GetMyCostumeByInfoNo(mCostumeList[mSelectIndex].costume_info_no);
		if (costumeData == null)
			return;

		// 강화 횟수 최대 ==> 경고 알림
		if (costumeData.enchant_cnt >= 5) { 
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_ERROR_COSTUME_ENCHANT_MAX"), Popup.Type.OK);
			return;
		}
		
		// When the enchant popup closes it calls BuildUI, so the name and stats show the new
		// enchant count. The actor is not rebuilt.
		GameObject popupItem = LocalDefine.GetPopupPrefab("Popup_CostumeEnchant_New");
		GameObject tempObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupItem);
		cUICostumeEnchantNew msgBox = tempObj.GetComponent<cUICostumeEnchantNew>();
		msgBox.SetData(costumeData);
		msgBox.prevCloseCallback = BuildUI;
	}

	void OnSetCostumeVisible() {
		if (mSelectIndex == -1)
			return;

		tCostumeData costumeData = cCostumeManager.Instance.GetMyCostumeByInfoNo(mCostumeList[mSelectIndex].costume_info_no);
		if (costumeData == null)
			return;

		// Flips is_visible on the user's copy of the costume on screen.
		cCostumeManager.Instance.QuerySetCostumeVisible(costumeData.costume_no, !costumeData.is_visible,
			delegate(cCostumeManager.EResult result) {
				if (result == cCostumeManager.EResult.SUCCESS) {
					SetRefreshUI();
				}
			}
		);
	}
	#endregion
	#region common UI action
	// drag action
	void OnDrag(Vector2 delta) {
		// A horizontal drag turns the model's parent about the vertical axis by delta.x.
		HeroPos.transform.Rotate (Vector3.down, delta.x);
	}
	// click action : param fixed
	void OnClick() {
		if (mActor != null) {
			mActor.randomAction();
		}
	}

	public override void ClosePopup() {
		// The actor is destroyed before the popup closes.
		if (mActor != null)
			GameObject.Destroy(mActor.gameObject);
		base.ClosePopup();
	}
	#endregion
}
