/*
 * Drives a hero detail panel. setData stores the owning cHeroDetail and the hero, fills the tribe
 * and battle type icons, enables or greys out the combo set button, then calls updateData to
 * refresh the equipment slots, the costume icon and the compare list. The compare list holds the
 * user's other mercenaries and is rebuilt in a scroll view, and each row is given
 * OnChangeHeroCallback. The compare button slides between two local x positions and flips its
 * arrow sprite; closing it clears the row checks. Several click handlers ask
 * mMain.IsPossibleClickButton first, so setData must run before they fire.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroDetailLayout : MonoBehaviour{

    public cUIEquipBaseButton mEquipWeapon;
    public cUIEquipBaseButton mEquipArmor;
    public cUIEquipBaseButton EquipAccessory;

    public UISprite mSprBattleType;
    public UISprite mSprTribeType;
    public UILabel mLblTribeTypeName;

	public UIButton mBtnHeroCompare;

    public UISprite mSprCompareMark;
    public UIDraggablePanel2 mScrollView;
    public GameObject mComboSetButton;
    public UIWidget[] mSetWidgets;

    public UISprite CostumeIcon;
    public UILabel  CostumeEnchant;

    /// <summary>
    /// True while the compare button sits at x 0 (open); doOpenHeroCompare flips it on every
    /// permitted click.
    /// </summary>
    private bool mCompareBtnSwitch = false;
    public bool CompareBtnSwitch
    {
        get { return mCompareBtnSwitch; }
        set { mCompareBtnSwitch = value; }
    }

    private cHeroDetail mMain;
    private cHeroInfo mHero;
    private List<cHeroInfo> mList;

    private List<UIListItem> mHeroCompareList;

    /// <summary>
    /// Row whose hero is this reference gets both check marks in updateList; ChoiceCheckReset sets
    /// it back to null.
    /// </summary>
    public cHeroInfo mTempHeroCompare;

    public PopupBase.ResultHandler OnChangeLeaderCallback;
    public cHeroDetail.ChangeHeroDelegate OnChangeHeroCallback;
    public cHeroRemoveDeckController.HeroRemoveDeckDelegate OnAfterRemoveAllDeckCallback;

    //Function
    void Start() 
    {
        // Adds to any handlers already subscribed, so that after the hero is removed from every
        // deck, the owning detail view redraws if setData has supplied it.
        OnAfterRemoveAllDeckCallback += () => 
        {
            if (mMain != null)
            {
                mMain.UpdateUI();
            }
        };
    }


    /// <summary>
    /// hero must not be null, since its icons are read at once; the combo button is set before
    /// updateData so both reflect the same hero.
    /// </summary>
    public void setData(cHeroDetail main,cHeroInfo hero)
    {
        mMain = main;
        mHero = hero;

        mSprTribeType.spriteName = mHero.getIconTribeType();
        mSprBattleType.spriteName = mHero.getIconBattleType();

        mLblTribeTypeName.text = mHero.GetDataStringTribeType();

        SetComboSetButton();

        updateData();
    }

    /// <summary>
    /// Does nothing when no hero is set; otherwise shows or hides the costume icon and the enchant
    /// label together.
    /// </summary>
    void UpdateCostumeUI()
    {
        if (mHero == null)
        {
            return;
        }

        /// 의상 착용 여부 및 강화 수치 표시
        if (mHero.CostumeInfo.IsWearing)
        {
            CostumeIcon.gameObject.SetActive(true);
            // Only a positive count gets a label, built from "+" and the count, e.g. 3 becomes
            // "+3"; zero hides it.
            if (mHero.CostumeInfo.costume_enchant_cnt > 0)
            {
                CostumeEnchant.gameObject.SetActive(true);
                CostumeEnchant.text = LocalDefine.GetConcatString("+", mHero.CostumeInfo.costume_enchant_cnt);
            }
            else
            {
                CostumeEnchant.gameObject.SetActive(false);
            }

            
            ///의상의 아이콘 이름 String 에 대입
            DataFormCostume costume = GameData.Instance.mCostume.Get(mHero.CostumeInfo.costume_info_no);

            // With no costume data for the number, the icon stays active with whatever sprite name
            // it last had.
            if (costume == null)
            {
                return;
            }
            CostumeIcon.spriteName = costume.costume_icon;
        }
        else
        {
            CostumeIcon.gameObject.SetActive(false);
            CostumeEnchant.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Without any combo skill containing this hero, the button's collider (if one exists) is
    /// disabled and every widget in mSetWidgets is tinted half grey instead of white.
    /// </summary>
    private void SetComboSetButton() 
    {
        List<DataFormComboSkill> containComboSkills = new List<DataFormComboSkill>();
        containComboSkills = GameData.Instance.mComboSkill.GetContainHeroComboSkill(mHero.hero_info_no);

        bool bActive = containComboSkills.Count > 0;

        Collider collider = mComboSetButton.GetComponent<Collider>();
        if (collider != null) 
        {
            collider.enabled = bActive;
        }

        Color on = Color.white;
        Color off = new Color(0.5f, 0.5f, 0.5f, 1);
        for (int i = 0; i < mSetWidgets.Length; i++) 
        {
            mSetWidgets[i].color = bActive ? on : off;
        }
    }
    
    public void updateData()
    {
        SetEquipUIData();
        UpdateCostumeUI();
        makeList();
    }

    public void SetEquipUIData()
    {
        if (mHero == null)
        {
            return ;
        }

        mEquipWeapon.setData(mHero);
        mEquipArmor.setData(mHero);
        EquipAccessory.setData(mHero);
    }

    // 클릭!..
    private void doHeroPreview()
    {
        if (!mMain.IsPossibleClickButton())
        {
            return;
        }

        cUIHeroPreviewUI.Type_PrePopup = cUIHeroPreviewUI.TYPE_HERO_DETAIL;
        SceneChanger.LoadLevelPPL("HeroPreview");
    }

    /// <summary>
    /// Rebuilds the candidates from the user's mercenaries, skipping Search and Hire status and the
    /// shown hero itself (by reference), then redraws the list.
    /// </summary>
    public void makeList()
    {
        mList = new List<cHeroInfo>();

        cUserInfo user = GlobalData.Instance.UserInfo;
        foreach (var item in user.mMercenaries)
        {
            if(item.Value.hero_status == cHeroInfo.EHeroStatus.Search || item.Value.hero_status == cHeroInfo.EHeroStatus.Hire)
                continue;
            
            if (item.Value == mHero)
            { continue; }

            mList.Add(item.Value);
        }

        updateList();
    }

    public void updateList()
    {
        // With a null or empty list the scroll view is not reinitialised, so mHeroCompareList and
        // the rows keep their previous state.
        if (mList == null) { return; }
        if (mList.Count <= 0) { return; }

        // Init calls this filler for each row index; comparing against mTempHeroCompare keeps a
        // selected hero's row checked after a rebuild.
        mHeroCompareList = mScrollView.Init(mList.Count, (UIListItem item, int index) =>
        {
            cHeroCompareList target = item.Target.GetComponent<cHeroCompareList>();

            cHeroInfo hero = mList[index];

            target.setData(mMain, index, hero);

            bool bCheck = false;
            if (mTempHeroCompare == target.mHeroInfo) bCheck = true;

            target.SetChoiceCheck(bCheck);
            target.SetChangeCheck(bCheck);
        });

        // 영웅을 교체할 때 CallBack 처리를 한다.
        for (int iLoop = 0; iLoop < mHeroCompareList.Count; ++iLoop)
        {
            cHeroCompareList target = mHeroCompareList[iLoop].Target.GetComponent<cHeroCompareList>();
            target.OnChangeHeroCallback = OnChangeHeroCallback;
        }
        // Returns the list to its start after every rebuild.
        mScrollView.ScrollRatio = 0f;
    }

    /// <summary>
    /// mTempHeroCompare is cleared inside the loop, so with zero rows it keeps its value.
    /// </summary>
    public void ChoiceCheckReset()
    {
        if (mHeroCompareList == null)
            return;

        for (int i = 0; i < mHeroCompareList.Count; ++i)
        {
            cHeroCompareList target = mHeroCompareList[i].Target.GetComponent<cHeroCompareList>();
            target.SetChoiceCheck(false);
            target.SetChangeCheck(false);
            mTempHeroCompare = null;
        }
    }

    void doChangeLeader()
    {        
        // A negative hero_no takes the story branch, showing a fixed story group at depth 87 when
        // any popup is open or 76 otherwise; other heroes go to OnChangeLeaderCallback if one is
        // set.
        if (mHero != null && mHero.hero_no < 0)
        {
            // 임시 영웅이라면...
            float fDepth = 76f;
            if (Popup.PopupCount > 0)
                fDepth = 87f;
            UICamera.CameraSort();
            cStoryDialogBox.SetMaxDepth(fDepth);

            cStoryDialogData.cStoryGroupData groupData = cStoryDataLoader.LoadStoryGroup(1, 90000);
            cStoryDialogBox.showStory(groupData, true);            
        }
        else
        {
            if (OnChangeLeaderCallback != null)
                OnChangeLeaderCallback();
        }        
    }

    // 클릭!..
    void doShowComboSet() 
    {
        if (!mMain.IsPossibleClickButton())
        {
            return;
        }

        List<DataFormComboSkill> containComboSkills = new List<DataFormComboSkill>();
        containComboSkills = GameData.Instance.mComboSkill.GetContainHeroComboSkill(mHero.hero_info_no);

        // 이펙트 때문에 이 API 로 생성 해야... 한다..
        GameObject go = LocalDefine.GetPopupPrefab("Popup_HeroComboSet");
        // Parents the popup under the popup event handler's object and passes it the combo skills
        // that contain this hero.
        GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, go);
        cPopupHeroComboSet combosetComponent = obj.GetComponent<cPopupHeroComboSet>();
        combosetComponent.SetData(containComboSkills, cUIComboSetItem.EnterType.HERO_DETAIL);
    }

    // 클릭!..
    void OnRemoveAllDeck()
    {
        // Passing OnAfterRemoveAllDeckCallback makes the detail view redraw once removal finishes,
        // via the handler added in Start.
        cHeroDetailManager.Instance.HeroRemoveDeck.RemoveDeckHero(mHero.hero_no, OnAfterRemoveAllDeckCallback);
    }

    // 클릭!..
    public void doOpenHeroCompare()
    {
        if (!mMain.IsPossibleClickButton())
        {
            return;
        }

		// Closed state: slide the button to local x 0 over one second, mark it open and turn the
		// arrow 180 degrees about Y.
		if (!mCompareBtnSwitch)
		{
			iTween.MoveTo(mBtnHeroCompare.gameObject , iTween.Hash("x", 0 ,"islocal", true , "time" , 1f,"easetype", iTween.EaseType.easeOutExpo,"oncomplete","ssmove"));
			mCompareBtnSwitch = !mCompareBtnSwitch;
			
			Quaternion rot = Quaternion.identity;
			rot.eulerAngles = new Vector3(0f, 180f, 0f);
			mSprCompareMark.gameObject.transform.rotation = rot;
			return;
		}
		// Open state: slide back to local x -598 and reset the arrow rotation.
		iTween.MoveTo(mBtnHeroCompare.gameObject , iTween.Hash("x", -598 ,"islocal", true, "time" , 1f,"easetype", iTween.EaseType.easeOutExpo,"oncomplete","ssmove"));
		mCompareBtnSwitch = !mCompareBtnSwitch;
		
		Quaternion rot3 = Quaternion.identity;
		rot3.eulerAngles = new Vector3(0f, 0f, 0f);
		mSprCompareMark.gameObject.transform.rotation = rot3;

        // Once a compare list exists, closing also clears every check and asks mStatusGraph to
        // remove entry 1.
        if (mHeroCompareList != null)
        {
            ChoiceCheckReset();
            mMain.mStatusGraph.Remove(1);
        }
	}

	/// <summary>
	/// Named as the oncomplete target of both tweens; its body is empty.
	/// </summary>
	void ssmove()
	{

	}
}
