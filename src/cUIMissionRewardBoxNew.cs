/*
 * Displays one reward slot in a scrollable reward list: a gold, item, hero or equipment group, an
 * optional grade sprite, a reward category box, and tooltip text kept in mDesc. Each SetData
 * overload first hides every group and then shows one, so the last call decides what is visible.
 * The battle reward overload keeps the reward in mReward and shows only the PrevIcon face with the
 * content hidden. ShowAnimation later swaps in the real content, and FlashHideComplete counts a
 * gold total down while reporting it through the two gold callbacks. doPress and doRelease forward
 * to the tooltip callbacks, and getDesc supplies the text.
 */
using UnityEngine;

public class cUIMissionRewardBoxNew : cUIScrollListBase {

    //value 전달용 delegate
    public delegate void SetGoldAmountDelegate(int value);

    //보상 타입 이미지 구분위치.
    public UISprite PrevIcon; //EQUIP, CARD

    //영웅.
    public GameObject CharacterParent;
    public UITexture CharacterIcon;

    /// <summary>
    /// Grade sprite. Hero and equipment setters show it, gold setters hide it, and item setters
    /// show it only for pieces that exchange into a hero.
    /// </summary>
    public UISprite mSprGrade;

    //GOLD
    public GameObject GoldParent;
    public UISprite GoldIcon;
    public UILabel GoldAmount;

    public GameObject ItemParent; 
    public UISprite ItemIcon;
    public UILabel ItemCount;

    //장비
    public GameObject EquipParent;
    public UISprite EquipIcon;
    public UILabel EquipName;

    public UISprite FlashSprite;
    public UILabel ItemTypeLabel; //EQUIP, CARD

    // 2.24 보상랭킹보상 표기 타입 분기 
    private int RewardTypeBoxIndex = _dREWARD_TYPE_BOX_MISSION;
    /// <summary>
    /// Category boxes indexed by the _dREWARD_TYPE_BOX constants; setRewardTypeBox turns on at most
    /// the one matching RewardTypeBoxIndex.
    /// </summary>
    public GameObject[] RewardTypeBoxs;
    /// <summary>
    /// Label inside the daily dungeon box, set to the current stage's world name.
    /// </summary>
    public UILabel mLblRewardTypeBoxDailyDungeon;

    const int _dREWARD_TYPE_BOX_CARD = 0;               //카드
    const int _dREWARD_TYPE_BOX_FIRST = 1;              //최초클리어
    const int _dREWARD_TYPE_BOX_MISSION = 2;            //미션
    const int _dREWARD_TYPE_BOX_DAILYDUNGEON = 3;      //일일던전같이하기

    /// <summary>
    /// Set only by the battle reward overload. Every other SetData clears it, which turns
    /// ShowAnimation into a no-op.
    /// </summary>
    MetaData.cBattleReward mReward;

    // tooltip 
    public PopupBase.ResultHandler ShowTooltipCallback;
    public PopupBase.ResultHandler HideTooltipCallback;
    /// <summary>
    /// Tooltip text returned by getDesc; each setter overwrites it, so the last setter called wins.
    /// </summary>
    string mDesc = string.Empty;

    /// <summary>
    /// Receive gold amounts during and at the end of the FlashHideComplete tween.
    /// </summary>
    public SetGoldAmountDelegate GoldAmountUpdateCallback;
    public SetGoldAmountDelegate GoldAmountCompleteCallback;

    
    public void SetData( cItemInfo item_info, bool bDailyDungeon )
    {
        mSprGrade.gameObject.SetActive(false);
        // Called with forced disabling before RewardTypeBoxIndex is updated below, so every
        // category box ends up hidden. The new index only takes effect on a later setRewardTypeBox
        // call.
        setRewardTypeBox(true);
        mReward = null;
        PrevIcon.gameObject.SetActive( false );
        ItemParent.SetActive( false );
        CharacterParent.SetActive( false );
        GoldParent.SetActive( false );
        EquipParent.SetActive( false );
        // Gold, star and honor items use the gold group with a multiplied amount; every other item
        // goes through SetItem.
        if (item_info.ItemType == cItemInfo.EItemType.GOLD || item_info.ItemType == cItemInfo.EItemType.STAR || item_info.ItemType == cItemInfo.EItemType.HONOR)//소탕권획득 혜택 개선 요청 명예의 별도 사용
        {
            SetAmountItem(item_info);
        }
        else
        {
        	SetItem( item_info.mItemInfoNo, item_info.mCount );
        }

        // Non-daily items get the first-clear index, and daily dungeon items get the daily dungeon
        // index.
        RewardTypeBoxIndex = (bDailyDungeon == false) ? _dREWARD_TYPE_BOX_FIRST : _dREWARD_TYPE_BOX_DAILYDUNGEON;

        // Replaces any description SetItem wrote, so this overload always shows the plain name and
        // description.
        mDesc = "<ffff00>" + item_info.mForm.name + "<ffffff>\n" + item_info.mForm.GetItemDesc( item_info.mCount );
    }
    
    public void SetDataHero(int hero_info_no)
    {
        mReward = null;
        PrevIcon.gameObject.SetActive(false);
        ItemParent.SetActive(false);
        CharacterParent.SetActive(false);
        GoldParent.SetActive(false);
        EquipParent.SetActive(false);
        SetHero(hero_info_no);

        // Marks the daily dungeon category, which shows at the next setRewardTypeBox call; SetHero
        // shows the grade sprite itself.
        RewardTypeBoxIndex = _dREWARD_TYPE_BOX_DAILYDUNGEON;

    }

    public void SetAmountItem(cItemInfo info)
    {
        GoldParent.SetActive(true);
        GoldIcon.gameObject.SetActive(true);
        GoldAmount.gameObject.SetActive(true);

        GoldIcon.spriteName = info.mForm.icon;
        // Displays the form's unit amount times the count; for example, 100 and 3 show 300. mDesc
        // is left for the caller to set.
        GoldAmount.text = (info.mForm.item_amount * info.mCount).ToString();
    }

    public void SetItem( int item_info_no, int count )
    {
        ItemParent.SetActive( true );
        ItemIcon.gameObject.SetActive(true);
        ItemCount.gameObject.SetActive(true);

        // The grade is hidden first so that SetRewardMustShowGradeItem can turn it back on only
        // for pieces that exchange into a hero. Reversing these steps would leave a grade from the
        // previous reward visible.
        mSprGrade.gameObject.SetActive(false);

        DataFormItem form = GameData.Instance.mItems.Get( item_info_no );

        ItemIcon.spriteName = form.icon;
        // Shows item_amount times count, unlike the premium SetItem, which shows count as given.
        ItemCount.text = (form.item_amount * count).ToString();

       SetRewardMustShowGradeItem(form);

        mDesc = "<ffff00>" + form.name + "(" + DataString.Get( "UI_LABEL_ITEM" ) + ")\n<ffffff>" + form.GetItemDesc( count );
    }

    public void SetData( cCardSelectInfo card_info )
    {
        mReward = null;
        PrevIcon.gameObject.SetActive( false );
        ItemParent.SetActive( false );
        CharacterParent.SetActive( false );
        GoldParent.SetActive( false );
        EquipParent.SetActive( false );

        // A positive mercenary number makes this a hero card; zero or below falls back to gold.
        if( 0 < card_info.mercenary_info_no )
        {
            SetHero(card_info.mercenary_info_no);
        }
        else
        {
            SetGold(card_info.gold);
        }
        // The card index makes setRewardTypeBox hide every box.
        RewardTypeBoxIndex = _dREWARD_TYPE_BOX_CARD;
    }
    
    public void SetGold(int amount)
    {
        GoldParent.SetActive(true);
        GoldIcon.gameObject.SetActive(true);
        GoldAmount.gameObject.SetActive(true);

        mSprGrade.gameObject.SetActive(false);

        string amount_str = amount.ToString();

        GoldIcon.spriteName = "Icon_03";
        GoldAmount.text = amount_str;

        // For 500, the tooltip reads the localized gold label followed by x500.
        mDesc = "<ffff00>" + DataString.Get("UI_LABEL_SHOP_GOLD") + "<ffffff> x" + amount_str;
    }

    public void SetStar(int amount)
    {
        GoldParent.SetActive(true);
        GoldIcon.gameObject.SetActive(true);
        GoldAmount.gameObject.SetActive(true);

        mSprGrade.gameObject.SetActive(false);

        string amount_str = amount.ToString();

        // Same layout as SetGold, but with the star sprite and label.
        GoldIcon.spriteName = "Icon_04";
        GoldAmount.text = amount_str;

        mDesc = "<ffff00>" + DataString.Get("UI_LABEL_STAR") + "<ffffff> x" + amount_str;
    }

    public void SetHero( int hero_info_no )
    {
        // Looks the hero up by info number; the face, grade and tooltip all come from this form.
        DataFormHero form = cDataUtil.GetDataFormHero(hero_info_no);

        CharacterParent.SetActive( true );
        CharacterIcon.gameObject.SetActive( true );
        CharacterIcon.mainTexture = Util.getFaceTex(form, 0);

        mSprGrade.gameObject.SetActive( true );
        mSprGrade.spriteName = cHeroInfo.GetIconGrade( form.grade );
        mSprGrade.MakePixelPerfect();

        mDesc = "<ffff00>" + form.name + "<ffffff>\n" + form.mDesc;
    }

    public void SetEquip( int equip_info_no )
    {
        DataFormEquip form = GameData.Instance.mEquip.Get( equip_info_no );
        EquipParent.SetActive( true );
        EquipIcon.gameObject.SetActive( true );
        EquipIcon.spriteName = form.mIcon;

        mSprGrade.gameObject.SetActive( true );
        // Grade comes from cHeroInfo.GetIconGrade here, while the premium SetEquip uses
        // cEquipInfo.GetIconGrade.
        mSprGrade.spriteName = cHeroInfo.GetIconGrade( form.mGrade );
        mSprGrade.MakePixelPerfect();

        mDesc = "<ffff00>" + form.mName + "<ffffff>\n" + form.mDesc;
    }

    public void SetData(MetaData.cBattleReward reward)
    {
        // PrevIcon stays visible as a placeholder while the overloads below keep the content icons
        // hidden until ShowReal runs.
        PrevIcon.gameObject.SetActive(true);
        ItemParent.SetActive(false);
        CharacterParent.SetActive(false);
        GoldParent.SetActive(false);
        EquipParent.SetActive(false);

        mReward = reward;

        // Battle rewards always use the mission index, which makes setRewardTypeBox hide every
        // category box.
        RewardTypeBoxIndex = _dREWARD_TYPE_BOX_MISSION;
        
        // Dispatches on the reward's runtime type. A reward of any other type keeps only PrevIcon
        // showing and leaves mDesc from the previous call.
        if ( mReward is MetaData.cBattleRewardHero )
        {
            MetaData.cBattleRewardHero real_reward = mReward as MetaData.cBattleRewardHero;
            DataFormHero heroInfo = cDataUtil.GetDataFormHero(real_reward.HeroInfoNo);
            SetHero( real_reward.IsPremium, heroInfo );

            mDesc = "<ffff00>" + heroInfo.name + "<ffffff>\n" + heroInfo.mDesc;
        }
        else if (mReward is MetaData.cBattleRewardItem)
        {
            MetaData.cBattleRewardItem real_reward = mReward as MetaData.cBattleRewardItem;
            DataFormItem item_form = GameData.Instance.mItems.Get(real_reward.ItemInfoNo);
            if (real_reward.IsGold == true)
            {
                //2.24 보상타입업데이트
                int addAmount = item_form.item_amount * real_reward.AddCount;
                // The gold total is the form's unit amount times AddCount, the same value
                // FlashHideComplete later counts down from.
                SetGold(real_reward.IsPremium, item_form, addAmount);

                mDesc = "<ffff00>" + item_form.name + "\n<ffffff>" + item_form.GetItemDesc(real_reward.AddCount);
            }
            else
            {
                // Item rewards show AddCount without multiplying by item_amount.
                SetItem(real_reward.IsPremium, item_form, real_reward.AddCount);
                mDesc = "<ffff00>" + item_form.name + "(" + DataString.Get("UI_LABEL_ITEM") + ")\n<ffffff>" + item_form.GetItemDesc(real_reward.AddCount);
            }
        }
        else if (mReward is MetaData.cBattleRewardEquip)
        {
            MetaData.cBattleRewardEquip real_reward = mReward as MetaData.cBattleRewardEquip;
            DataFormEquip form = GameData.Instance.mEquip.Get(real_reward.EquipInfoNo);
            SetEquip(real_reward.IsPremium, form);

            mDesc = "<ffff00>" + form.mName + "(" + DataString.Get("UI_LABEL_EQUIP_ITEM") + ")\n<ffffff>" + form.mDesc;
        }
    }

    public void SetHero( bool isPremium, DataFormHero form )
    {
        CharacterParent.SetActive( true );
        // The face texture is assigned below but kept hidden until ShowReal; the grade sprite is
        // shown at once.
        CharacterIcon.gameObject.SetActive( false );

        mSprGrade.gameObject.SetActive( true );
        // Premium rewards put Icon_02 on PrevIcon and others Icon_01; every premium-aware setter
        // uses the same pair.
        if( isPremium == true )
            PrevIcon.spriteName = "Icon_02";
        else
            PrevIcon.spriteName = "Icon_01";

        CharacterIcon.mainTexture = Util.getFaceTex(form, 0);
        mSprGrade.spriteName = cHeroInfo.GetIconGrade(form.grade);
        mSprGrade.MakePixelPerfect();
    }

    public void SetItem( bool isPremium, DataFormItem form, int count )
    {
        ItemParent.SetActive( true );
        // Icon and count stay hidden until ShowReal reveals them.
        ItemIcon.gameObject.SetActive( false );
        ItemCount.gameObject.SetActive( false );

        mSprGrade.gameObject.SetActive( false );

        SetRewardMustShowGradeItem(form);

        if ( isPremium == true )
            PrevIcon.spriteName = "Icon_02";
        else
            PrevIcon.spriteName = "Icon_01";

        ItemIcon.spriteName = form.icon;
        ItemCount.text = count.ToString();
    }

    private void SetRewardMustShowGradeItem(DataFormItem form)
    {
        // Only piece items are considered; all others leave the grade sprite as it is.
        if (form.itemType != (int)cItemInfo.EItemType.PIECE)
        {
            return;
        }

        // Looks for a field piece exchange that consumes this item; without one, nothing changes.
        DataFormItemExchangeInfo dataFormItemExchangeInfo = GameData.Instance.mItemExchangeInfo.GetDataByTypeAndMaterialItemInfoNo((int)ItemExchangeType.FIELD_PIECE, form.itemInfoNo);
        if (dataFormItemExchangeInfo == null)
        {
            return;
        }

        switch(dataFormItemExchangeInfo.target_type)
        {
            // A hero target whose data is found shows that hero's grade. Other targets, or missing
            // hero data, leave the sprite unchanged.
            case Types.REWARD_TYPE_HERO:
                DataFormHero targetHeroData = GameData.Instance.mHeros.GetHero(dataFormItemExchangeInfo.target_info_no);
                if (targetHeroData != null)
                {
                    mSprGrade.gameObject.SetActive(true);
                    mSprGrade.spriteName = cHeroInfo.GetIconGrade(targetHeroData.grade);
                    mSprGrade.MakePixelPerfect();
                }
                break;
            default:
                break;
        }

    }

    public void SetGold( bool isPremium, DataFormItem form, int amount )
    {
        GoldParent.SetActive( true );
        // Hidden until ShowReal, which shows them only when the item form's type is gold.
        GoldIcon.gameObject.SetActive( false );
        GoldAmount.gameObject.SetActive( false );

        mSprGrade.gameObject.SetActive( false );

        if( isPremium == true )
            PrevIcon.spriteName = "Icon_02";
        else
            PrevIcon.spriteName = "Icon_01";

        GoldIcon.spriteName = form.icon;
        GoldAmount.text = amount.ToString();
    }

    public void SetEquip( bool isPremium, DataFormEquip form )
    {
        EquipParent.SetActive( true );
        // EquipName is hidden and cleared here, and ShowReal reveals only the icon and grade, so
        // the name stays hidden.
        EquipIcon.gameObject.SetActive( false );
        EquipName.gameObject.SetActive( false );

        if( isPremium == true )
            PrevIcon.spriteName = "Icon_02";
        else
            PrevIcon.spriteName = "Icon_01";

        mSprGrade.gameObject.SetActive( true );
        mSprGrade.spriteName = cEquipInfo.GetIconGrade(form.mGrade);
        mSprGrade.MakePixelPerfect();

        EquipIcon.spriteName = form.mIcon;
        EquipName.text = string.Empty;
    }


    // reward_info
    public void SetData(cForceClearResult.cStageRewardInfo.cRewardInfo reward_info)
    {
        mReward = null;
        PrevIcon.gameObject.SetActive(false);
        ItemParent.SetActive(false);
        CharacterParent.SetActive(false);
        GoldParent.SetActive(false);
        EquipParent.SetActive(false);

        // Type 1 shows an item and 2 equipment, both with the mission index; 30 shows gold and 40
        // a hero, both with the card index. Any other type leaves every group hidden and keeps the
        // previous index.
        switch (reward_info.target_type)
        {
            case 1:
                SetItem(reward_info.target_info_no, reward_info.target_cnt);
                RewardTypeBoxIndex = _dREWARD_TYPE_BOX_MISSION;
                break;

            case 2:
                SetEquip(reward_info.target_info_no);
                RewardTypeBoxIndex = _dREWARD_TYPE_BOX_MISSION;
                break;

            case 30:
                SetGold(reward_info.target_cnt);
                RewardTypeBoxIndex = _dREWARD_TYPE_BOX_CARD;
                break;

            case 40:
                SetHero(reward_info.target_info_no);
                RewardTypeBoxIndex = _dREWARD_TYPE_BOX_CARD;
                break;


            default:
                break;
        }
    }

    public void SetData(cClearTicket.cClearTicketRewardItemBase reward_info)
    {
        mReward = null;
        PrevIcon.gameObject.SetActive(false);
        ItemParent.SetActive(false);
        CharacterParent.SetActive(false);
        GoldParent.SetActive(false);
        EquipParent.SetActive(false);

        // Items and equipment use the mission index and heroes the card index; other target types
        // show nothing and keep the previous index.
        switch (reward_info.targetType)
        {
            case Types.REWARD_TYPE_ITEM:
                SetItem(reward_info.targetInfoNo, reward_info.targetCount);
                RewardTypeBoxIndex = _dREWARD_TYPE_BOX_MISSION;
                break;

            case Types.REWARD_TYPE_EQUIP:
                SetEquip(reward_info.targetInfoNo);
                RewardTypeBoxIndex = _dREWARD_TYPE_BOX_MISSION;
                break;

            case Types.REWARD_TYPE_HERO:
                SetHero(reward_info.targetInfoNo);
                RewardTypeBoxIndex = _dREWARD_TYPE_BOX_CARD;
                break;
        }
    }

    
    public void ShowAnimation()
    {
        // Only a battle reward set through SetData can be revealed.
        if ( mReward == null )
            return;


        ShowReal();
    }

    void ShowReal()
    {
        if ( mReward == null )
            return;

        // Hiding PrevIcon and showing the content swaps the placeholder for the reward.
        PrevIcon.gameObject.SetActive( false );

        if ( mReward is MetaData.cBattleRewardHero )
        {
            CharacterIcon.gameObject.SetActive( true );
            mSprGrade.gameObject.SetActive( true );
        }
        else if (mReward is MetaData.cBattleRewardItem)
        {
            MetaData.cBattleRewardItem real_reward = mReward as MetaData.cBattleRewardItem;
            DataFormItem item_form = GameData.Instance.mItems.Get(real_reward.ItemInfoNo);
            // Chooses the gold group or the item group by the form's item type.
            if (item_form.itemType == (int)cItemInfo.EItemType.GOLD)
            {
                GoldIcon.gameObject.SetActive(true);
                GoldAmount.gameObject.SetActive(true);
            }
            else
            {
                ItemIcon.gameObject.SetActive(true);
                ItemCount.gameObject.SetActive(true);

            }
        }
        else if ( mReward is MetaData.cBattleRewardEquip )
        {
            EquipIcon.gameObject.SetActive( true );
            mSprGrade.gameObject.SetActive( true );
        }
    }

    void FlashHideComplete()
    {
        // Only item rewards whose form type is gold start the countdown; other rewards do nothing
        // here.
        if (mReward is MetaData.cBattleRewardItem)
        {
            MetaData.cBattleRewardItem real_reward = mReward as MetaData.cBattleRewardItem;
            DataFormItem item_form = GameData.Instance.mItems.Get(real_reward.ItemInfoNo);
            if (item_form.itemType == (int)cItemInfo.EItemType.GOLD)
            {
                // Tweens linearly from the full amount to 0 over 0.5 seconds. iTween sends each
                // value to GoldAmountUpdate, then calls GoldAmountComplete by name on this object.
                iTween.ValueTo(gameObject, iTween.Hash("from", item_form.item_amount * real_reward.AddCount,
                                                    "to", 0,
                                                    "time", 0.5f,
                                                    "easetype", iTween.EaseType.linear,
                                                    "onupdate", "GoldAmountUpdate",
                                                    "oncomplete", "GoldAmountComplete"
                                                    ));
            }
        }
    }

    private void GoldAmountUpdate(float v)
    {
        // Truncates the tweened value toward zero.
        int remainAmount = (int)v;

        if (GoldAmountUpdateCallback != null)
        {
            MetaData.cBattleRewardItem real_reward = mReward as MetaData.cBattleRewardItem;
            DataFormItem item_form = GameData.Instance.mItems.Get(real_reward.ItemInfoNo);
            // Reports the amount already moved, which is the total minus the remaining amount.
            // With a total of 300 and v of 120.7, remainAmount is 120 and the callback gets 180.
            GoldAmountUpdateCallback(item_form.item_amount * real_reward.AddCount - remainAmount);
        }
    }

    private void GoldAmountComplete()
    {
        if (GoldAmountCompleteCallback != null)
        {
            MetaData.cBattleRewardItem real_reward = mReward as MetaData.cBattleRewardItem;
            DataFormItem item_form = GameData.Instance.mItems.Get(real_reward.ItemInfoNo);
            // Reports the full total once the tween ends.
            GoldAmountCompleteCallback(item_form.item_amount * real_reward.AddCount);
        }
    }

    void ShowFirstGetHero(int hero_info_no)
    {
    }

    public void setRewardTypeBox(bool bForceDisabled = false)
    {
        // Nothing happens when no boxes are assigned.
        if (RewardTypeBoxs == null)
        {
            return;
        }

        for( int index = 0 ; index < RewardTypeBoxs.Length ; index++ )
        {
            // 개별 아이템인 경우 별도 표기하지 않음            
            if (RewardTypeBoxIndex == _dREWARD_TYPE_BOX_MISSION)
            {
                // The mission index hides every box, whatever bForceDisabled is.
                RewardTypeBoxs[index].SetActive(false);
            }
            else
            {

                // For the daily dungeon index, the label takes the world name of the current
                // stage's field when both lookups succeed; it is rewritten on each pass of the
                // loop.
                if (RewardTypeBoxIndex == _dREWARD_TYPE_BOX_DAILYDUNGEON && mLblRewardTypeBoxDailyDungeon != null)
                {
                    DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();
                    if (stage_info != null)
                    {
                        DataFormField field_info = GameData.Instance.mField.Get(stage_info.field_info_no);
                        if (field_info != null)
                        {
                            mLblRewardTypeBoxDailyDungeon.text = field_info.worldName;
                        }
                    }
                }

                if( RewardTypeBoxIndex == _dREWARD_TYPE_BOX_CARD )// 카드보상은 별도의 타입 표시 하지 않는다
                {
                    RewardTypeBoxs[index].SetActive(false);
                }
                else
                {
                    // Otherwise, only the box whose position equals the index is shown, unless
                    // disabling is forced. For example, index 1 activates RewardTypeBoxs[1] and
                    // deactivates the rest.
                    RewardTypeBoxs[index].SetActive(bForceDisabled == true ? false : (index == RewardTypeBoxIndex));
                }
            }
        }
    }

    void doPress()
    {
        // Each tooltip callback is invoked only when assigned.
        if( ShowTooltipCallback != null )
            ShowTooltipCallback();
    }

    void doRelease()
    {
        if( HideTooltipCallback != null )
            HideTooltipCallback();
    }

    public string getDesc()
    {
        return mDesc;
    }
}
