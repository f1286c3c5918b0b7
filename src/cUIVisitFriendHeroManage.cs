/*
 * Shows a friend's heroes read-only after a visit from the friend list. setData copies the
 * friend's mercenaries into a list, fills five formation slots and a scroll list with them, then
 * calls init, which shows the hero in slot 4 as a 3D model along with its icons, stats, equipment
 * and skills. Picking a scroll item calls selectHeroItem, which rebuilds the model and the same
 * panels for that hero and highlights the chosen item. makeActor keeps the single displayed model
 * in mActor, and doBack hides the screen and shows mFriendLobby again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

// 친구 리스트 에서 Visit을 눌러서 들어 왔을때.
public class cUIVisitFriendHeroManage : cHeroListFeedback
{
    public cUISkillToolTipInfo mSetSkillInfo;

    public UIDraggablePanel2 mScrollView;
    public GameObject mFriendLobby;

    // Hero Status
    public GameObject mHeroPos;
    public UISprite mSprBattleType;
    public UISprite mSprType;
    public UISprite mGrade;
    public UILabel mName;
    public UILabel mLblType;
    public UILabel mLevel;
    public cUIHeroPos2DItem[] mHeroPos2D = new cUIHeroPos2DItem[ 5 ];
    public UILabel[] mHeroStatus = new UILabel[ 5 ];
    public cUIFriendEquipBaseButton[] mUIFriendEquip = new cUIFriendEquipBaseButton[2];

    private cFriendInfo mFriendInfo;
    private List<cHeroInfo> mHeroList;
    
    private cHeroChoice[] mHeroChoiceItems;

    private cActor mActor = null;
    private cActorManager mActorManager;

    public void setData(cFriendInfo friendInfo)
    {
        mFriendInfo = friendInfo;
        mHeroList = new List<cHeroInfo>();

        // 친구에서 불러온 자료로 만든다.
        foreach (KeyValuePair<int, cHeroInfo> hero in mFriendInfo.mMercenaries)
        {
            mHeroList.Add(hero.Value);
        }

        // Hero i goes to slot pos_index[i], so the first hero lands in slot 4, which init
        // displays. With 3 heroes, slots 4, 1 and 3 are filled and slots 0 and 2 are cleared.
        int[] pos_index = new int[5] { 4, 1, 3, 0, 2 };
        int player_count = pos_index.Length;

        for (int i = 0; i < player_count; ++i)
        {
            // Slots beyond the hero count are cleared in the else branch.
            if(i < mHeroList.Count)
            {
                // The slot holding the friend's leader hero gets true as the last argument; every
                // other filled slot gets false.
                if (mHeroList[i].hero_no == mFriendInfo.LeaderHero.hero_no)
                {
                    mHeroPos2D[pos_index[i]].setData(null, mHeroList[i], 0, true, true);
                }
                else
                {
                    mHeroPos2D[pos_index[i]].setData(null, mHeroList[i], 0, true, false);
                }
            }
            else
            {
                mHeroPos2D[pos_index[i]].setData(null, null, 0, false, false);
            }
        }

        // 스크롤 뷰-------------------------------------
        mHeroChoiceItems = new cHeroChoice[mHeroList.Count];

        // The callback stores each built item in mHeroChoiceItems at its index, which
        // selectHeroItem scans to move the highlight.
        mScrollView.Init(mHeroList.Count, (UIListItem item, int index) =>
        {
            cHeroChoice scroll_list_item = item.Target.GetComponent<cHeroChoice>();
            cHeroInfo hero = mHeroList[index];
            
            scroll_list_item.setData(index, hero, -1, true, null);
            scroll_list_item.setMain(cHeroListFeedback.FEEDBACK_TYPE_VISIT_FRIEND_HERO_DETAIL, this, EHeroChoiceType.NONE);
            mHeroChoiceItems[index] = scroll_list_item;
       
        });

        //스크롤 시작지점 셋팅 0.0 ~ 1.0
        mScrollView.ScrollRatio = 0f;
        
        // init runs last because it reads the slot data filled above and sets mActorManager, which
        // makeActor needs.
        init();
    }

	public override void selectHeroItem( int type, cUIScrollListBase in_item )		// 스크롤 리스트 항목을 선택했을 때 알아서 호출될 오버로드드드
	{
        // The model is rebuilt first, then only the item holding the same cHeroInfo reference
        // shows its choose line.
        cHeroChoice input_item = (cHeroChoice)in_item;
        makeActor(input_item.mHeroInfo);
        for (int i = 0; i < mHeroList.Count; i++)
        {
            if (mHeroChoiceItems[i].mHeroInfo == input_item.mHeroInfo)
            {
                mHeroChoiceItems[i].mSprChooseLine.gameObject.SetActive(true);
            }
            else
            {
                mHeroChoiceItems[i].mSprChooseLine.gameObject.SetActive(false);
            }
        }

        mSprBattleType.spriteName = input_item.mHeroInfo.getIconBattleType();
        mSprType.spriteName = input_item.mHeroInfo.getIconTribeType();
        mGrade.spriteName = input_item.mHeroInfo.getIconGrade();
        mGrade.MakePixelPerfect();
        mName.text = input_item.mHeroInfo.hero_data.mRealName;
        mLblType.text = input_item.mHeroInfo.GetDataStringTribeType();
        mLevel.text = input_item.mHeroInfo.LevelInfo.Level.ToString();

        for (int i = 0; i < mUIFriendEquip.Length; i++) {
            mUIFriendEquip[i].setData(input_item.mHeroInfo);
        }

        // MAX_HP is cast to int for getValueString; the other stats are passed unchanged.
        mHeroStatus[0].text = getValueString((int)input_item.mHeroInfo.status.MAX_HP);
        mHeroStatus[1].text = getValueString(input_item.mHeroInfo.status.STR);
        mHeroStatus[2].text = getValueString(input_item.mHeroInfo.status.DEF);
        mHeroStatus[3].text = getValueString(input_item.mHeroInfo.status.DEX);
        mHeroStatus[4].text = getValueString(input_item.mHeroInfo.status.INT);

        mSetSkillInfo.SetData(input_item.mHeroInfo);
    }

    public void makeActor(cHeroInfo hero)
    {
        if (hero == null)
            return;
        // The previous model is destroyed and its resources unloaded before the new one is loaded,
        // so mActor holds at most one model.
        if (mActor != null)
        {
            Destroy(mActor.gameObject);
            if (mActor.HeroData != null)
                mActorManager.UnloadActor(mActor.HeroInfo.hero_data, mActor.HeroInfo.CostumeInfo.costume_info_no);
            mActor = null;
        }
        mActorManager.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
        mActor = mActorManager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
        {
            if (mActor != null)
            {
                mActor.SetBattleView(null);

                mActor.transform.parent = mHeroPos.transform;
                mActor.transform.localPosition = Vector3.zero;
                // A yaw of 180 degrees turns the model around, and the layer is copied from
                // mHeroPos so the model renders with that anchor.
                mActor.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                NGUITools.SetLayer(mActor.gameObject, mHeroPos.layer);
                mActor.SetActorInfo(hero);

                GlobalData.TempSetScalePlacement(mActor);
                GlobalData.SetHeroDefaultShader(mActor);
                GlobalData.TempSetUseLightProbes(mActor, false);

                // Forwarding click, press and drag to this object, along with the collider that
                // catches them, lets the model take input. The box, centered at y 1 with a height
                // of 1.6, spans y 0.2 to 1.8 locally.
                UIForwardEvents forward = mActor.gameObject.AddComponent<UIForwardEvents>();
                forward.target = this.gameObject;
                forward.onClick = forward.onPress = forward.onDrag = true;

                BoxCollider box = mActor.gameObject.AddComponent<BoxCollider>();
                box.center = new Vector3(0, 1f, 0);
                box.size = new Vector3(1, 1.6f, 1);

            }
        }
        // Runs only when MakeActor returned a model.
        if (mActor != null)
            mActor.Victory(false);
    }

    // init -------------------------------------
    private void init()
    {
        // mActorManager must be set here before the first makeActor call below.
        mActorManager = cActorManager.Instance;
       
        // Hero Status Setting
        makeActor(mHeroPos2D[4].mHero);
        mSprBattleType.spriteName = mHeroPos2D[4].mHero.getIconBattleType();
        mSprType.spriteName = mHeroPos2D[4].mHero.getIconTribeType();
        mGrade.spriteName = mHeroPos2D[4].mHero.getIconGrade();
        mGrade.MakePixelPerfect();
        mName.text = mHeroPos2D[4].mHero.hero_data.mRealName;
        mLblType.text = mHeroPos2D[4].mHero.GetDataStringTribeType();
        mLevel.text = mHeroPos2D[4].mHero.LevelInfo.Level.ToString();

        for (int i = 0; i < mUIFriendEquip.Length; i++) {
            mUIFriendEquip[i].setData(mHeroPos2D[4].mHero);
        }
        mHeroStatus[0].text = getValueString((int)mHeroPos2D[4].mHero.status.MAX_HP);
        mHeroStatus[1].text = getValueString(mHeroPos2D[4].mHero.status.STR);
        mHeroStatus[2].text = getValueString(mHeroPos2D[4].mHero.status.DEF);
        mHeroStatus[3].text = getValueString(mHeroPos2D[4].mHero.status.DEX);
        mHeroStatus[4].text = getValueString(mHeroPos2D[4].mHero.status.INT);

        // Slot selection, the pop-out button and position tweens are turned off, so the slots only
        // display heroes.
        for (int i = 0; i < mHeroPos2D.Length; ++i)
        {
            if (mHeroPos2D[i].mSprSelect.enabled)
            {
                mHeroPos2D[i].mSprSelect.enabled = false;
            }

            // 친구 Visit에서 오브젝트 찝어내기
            mHeroPos2D[i].mButtonPopHeroObject.SetActive(false);
            TweenPosition tp = mHeroPos2D[i].GetComponent<TweenPosition>();
            if (tp != null)
            {
                tp.enabled = false;
            }
        }

        mSetSkillInfo.SetData(mHeroPos2D[4].mHero);
       
    }

    /// <summary>
    /// Prefixes the number with one of two tags, split at 900: 950 gives "&lt;fd5151&gt;950" and
    /// 120 gives "&lt;fdfd7e&gt;120".
    /// </summary>
    private string getValueString(int value)
    {
        string valueString = string.Empty;

        if (value >= 900)
        {
            valueString = "<fd5151>";
        }
        else
        {
            valueString = "<fdfd7e>";
        }
        valueString += value.ToString();

        return valueString;

    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    private void doBack()
    {
        gameObject.SetActive(false);
        mFriendLobby.SetActive(true);

        // The displayed model is destroyed when leaving, so it does not stay in the scene after
        // the screen is hidden.
        if (this.mActor != null && this.mActor.gameObject != null)
        {
            Destroy(this.mActor.gameObject);
        }

    }
}
