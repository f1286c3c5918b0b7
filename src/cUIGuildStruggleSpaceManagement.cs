/*
 * Shows one or two occupied guild-struggle spaces in a popup and sends the actions taken on them.
 * SetData or onResume picks a party entry from cGuildStruggleManager's MyInfo.space_party_list
 * into mCurrSpacePartyData, and BuildUI then redraws castle, occupation, point and hero widgets
 * from it and from GameData tables. Button handlers first check IsPossiblePlayDate, then chain
 * server queries through FuncQuery and rebuild or close the popup in the final callback. The
 * give-up event is subscribed in Start and removed in both ClosePopup and OnDestroy, and Update
 * refreshes the exchange-timer label every frame.
 */
#region using

using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

#endregion

public class cUIGuildStruggleSpaceManagement : PopupBase
{
    #region member

    public UISprite                    CastleIcon;
    public GameObject[]                CastleGradeText;
    public UILabel                     SpaceName;
    public UILabel                     DefenceCount;
    public UILabel                     DecreaseStatusDesc;
    public UILabel                     OccupyTime;
    public UILabel                     OksaePointGet;
    public UILabel                     OccupyPointGet;
    public UILabel                     SaveOksaePoint;
    public UILabel                     RemainGetOksaeTime;
    public cUIStruggleSpaceHeroInfo[]  Heros;
    public cUIStruggleSpaceHeroInfo    Mercenary;
    public GameObject                  BuyMercenary;
    public GameObject                  RemainSoldierParent;
    public UILabel                     RemainSoldierCount;
    public GameObject                  Tab_obj;
    public UIToggle                    SpaceTab1;
    public UIToggle                    SpaceTab2;
    public GameObject                  ExchangeRefreshButton;
    public GameObject                  ExchangeButton;

    #endregion

    /// <summary>
    /// Holds the manager's list itself, read again by InitCurrData and RefreshCurrData, so the
    /// counts checked here follow the latest server data.
    /// </summary>
    List<tGuildStruggleMyInfo.tSpacePartyData>       mSpacePartyList;
    /// <summary>
    /// The party entry currently on screen; while it is null, BuildUI and UpdateRemainGetOksae do
    /// nothing.
    /// </summary>
    tGuildStruggleMyInfo.tSpacePartyData             mCurrSpacePartyData;
    /// <summary>
    /// Index of the selected tab, set only to 0 or 1; RefreshCurrData uses it to pick the same
    /// entry again after a refresh.
    /// </summary>
    int                                              mSpaceIndex;

    #region method

    /// <summary>
    /// Subscribes to the give-up event only after the base start and the button reset, so a give-up
    /// result can rebuild this popup.
    /// </summary>
    public override void Start()
    {
        base.Start();

        InitButtonUI();

        cGuildStruggleManager.Instance.ev_GiveUpSpaceSender += CALLBACK_OnRecvedGiveUpSpace;
    }

    /// <summary>
    /// The handler is removed before the null check, so it is unsubscribed even when the base close
    /// is skipped; removing a handler that was already removed does nothing.
    /// </summary>
    public override void ClosePopup()
    {
        cGuildStruggleManager.Instance.ev_GiveUpSpaceSender -= CALLBACK_OnRecvedGiveUpSpace;

        if( this.gameObject == null )
            return;

        base.ClosePopup();
    }

    public override void OnDestroy()
    {
        cGuildStruggleManager.Instance.ev_GiveUpSpaceSender -= CALLBACK_OnRecvedGiveUpSpace;

        base.OnDestroy();
    }

    /// <summary>
    /// Redraws the exchange timer every frame, but it only formats remain_exchange_oksae_seconds
    /// and never counts it down, so the label changes only when new party data arrives.
    /// </summary>
    public override void Update()
    {
        base.Update();
        UpdateRemainGetOksae();
    }

    /// <summary>
    /// The refresh button is shown and the exchange button hidden by default; only a refresh that
    /// finds the occupation count unchanged swaps them.
    /// </summary>
    void InitButtonUI()
    {
        ExchangeRefreshButton.SetActive(true);
        ExchangeButton.SetActive(false);
    }

    void UpdateRemainGetOksae()
    {
        if( mCurrSpacePartyData == null )
            return;

        RemainGetOksaeTime.text = Util.GetRemainTimeByMinuteSeconds(mCurrSpacePartyData.remain_exchange_oksae_seconds);
    }

    /// <summary>
    /// Public entry point: picks the tab's data first, because BuildUI reads mCurrSpacePartyData
    /// and mSpacePartyList.
    /// </summary>
    public void SetData( int space_index = 0 )
    {
        InitCurrData( space_index );

        BuildUI();
    }

    /// <summary>
    /// With an empty list, or index 1 and fewer than two entries, it returns before assigning, so
    /// mCurrSpacePartyData keeps its old value (null on first open) and BuildUI shows nothing new.
    /// For index 1 the toggles' startsActive flags are set so the second tab opens selected.
    /// </summary>
    void InitCurrData( int space_index )
    {
        mSpacePartyList = cGuildStruggleManager.Instance.MyInfo.space_party_list;

        int space_count = mSpacePartyList.Count;

        if( space_count <= 0 )
            return;

        if( space_index == 1 )
        {
            if( space_count < 2 )
                return;

            SpaceTab1.startsActive = false;
            SpaceTab2.startsActive = true;
        }

        mSpaceIndex        = space_index;
        mCurrSpacePartyData = mSpacePartyList[space_index];
    }

    /// <summary>
    /// Re-reads the list after a server refresh and keeps the selected tab; if that index no longer
    /// exists (for example index 1 when only one entry is left), the previous party data stays in
    /// place.
    /// </summary>
    void RefreshCurrData()
    {
        mSpacePartyList = cGuildStruggleManager.Instance.MyInfo.space_party_list;

        int space_count = mSpacePartyList.Count;

        switch( mSpaceIndex )
        {
        case 0:
            if( space_count <= 0 )
                return;

            mCurrSpacePartyData = mSpacePartyList[0];
            break;

        case 1:
            if( space_count <= 1 )
                return;

            mCurrSpacePartyData = mSpacePartyList[1];
            break;
        }
    }

    /// <summary>
    /// Each lookup that fails returns early, so widgets filled later keep the values they had
    /// before; hero and mercenary slots are rebuilt only after every label is set.
    /// </summary>
    void BuildUI()
    {
        if( this.gameObject == null )
            return;

        if( mCurrSpacePartyData == null )
            return;

        // The second tab is shown only when a second occupied space exists.
        SpaceTab2.gameObject.SetActive( mSpacePartyList.Count > 1 );

        // 점령지 정보
        DataFormGuildCastleInfo form_castle = GameData.Instance.mGuildCastleInfo.Get( mCurrSpacePartyData.castle_info_no );
        if( form_castle == null )
            return;

        // 시설 아이콘
        CastleIcon.spriteName = form_castle.castle_icon;

        // 시설 등급 텍스트
        for( int i = 0; i < CastleGradeText.Length; ++i )
        {
            // Only the entry at grade_type - 1 is enabled: grade 3 shows element 2, and a grade of
            // 0 or above the array length hides all of them.
            CastleGradeText[i].SetActive( i == ( form_castle.grade_type - 1 ) );
        }

        // 스페이스 정보
        DataFormGuildCastleSpaceInfo form_castle_space = GameData.Instance.mGuildCastleSpaceInfo.GetBySpaceNum( mCurrSpacePartyData.castle_info_no, mCurrSpacePartyData.space_num );
        if( form_castle_space == null )
            return;

        // 스페이스 이름
        SpaceName.text = form_castle.castle_name  + " " + DataString.Get( "UI_TEXT_GUILD_STRUGGLE_SPACE" ) + " " + form_castle_space.space_num;

        // 방어 성공 수
        DefenceCount.text = DataString.Get( "UI_FRIEND_RAID_BATTLE_COUNT", "<>BATTLE_COUNT<>", mCurrSpacePartyData.defence_count ) + " " + DataString.Get( "UI_LABEL_DEF" );

        // 패배시 감소비율
        DecreaseStatusDesc.text = DataString.Get( "UI_TEXT_PENALTY_STATUS_DESC" , "<>NUM<>", mCurrSpacePartyData.penalty_percent);

        // 점령 시간
        int occupy_time = cTime.Now_Unix - mCurrSpacePartyData.start_dt;
        // The difference is made positive, so a start time later than the local clock still gives
        // a duration rather than a negative value.
        if( occupy_time < 0 )
        {
            occupy_time *= -1;
        }

        // Under 60 a fixed text is shown; for example a start 150 units ago gives occupy_time 150,
        // which is formatted by Util.GetRemainTimeByOne and followed by the occupying label.
        if( occupy_time < 60 )
        {
            OccupyTime.text = DataString.Get( "UI_TEXT_BELOW_ONE_MINUTE_OCCUPY" );
        }
        else
        {
            OccupyTime.text = Util.GetRemainTimeByOne( occupy_time ) + " " + DataString.Get( "UI_LABEL_OCCUPYING" );
        }

        // 오색 포인트 획득 정보
        OksaePointGet.text = DataString.Get( "UI_TEXT_GAIN_PER_MINUTE", "<>NUM<>", form_castle_space.token_bonus );
        // During hot time the occupation points per minute come from hot_occupy_bonus instead of
        // occupy_bonus.
        if( cGuildStruggleManager.Instance.IsHotTime )
        {
            OccupyPointGet.text = DataString.Get( "UI_TEXT_GET_POINT_PER_MINUTE", "<>NUM<>", form_castle_space.hot_occupy_bonus );    
        }
        else
        {
            OccupyPointGet.text = DataString.Get( "UI_TEXT_GET_POINT_PER_MINUTE", "<>NUM<>", form_castle_space.occupy_bonus );
        }

        // The cap comes from the constant table, with 1000 as the fallback if the key is missing.
        int max_oksae_count = GameData.Instance.mConstant.GetData( "MAX_SAVE_OKSAE", 1000 );

        // At or above the cap the label shows cap/cap with the first number in a different colour
        // tag; for example 1200 stored with cap 1000 reads 1000/1000.
        if( mCurrSpacePartyData.curr_token_cnt >= max_oksae_count )
        {
            SaveOksaePoint.text = string.Format( "<ff3f3f>{0}/<ffffff>{1}", max_oksae_count, max_oksae_count );
        }
        else
        {
            SaveOksaePoint.text = string.Format( "{0}/{1}", mCurrSpacePartyData.curr_token_cnt, max_oksae_count );
        }

        // 재 획득 남은 시간
        RemainGetOksaeTime.text = Util.GetRemainTimeByMinuteSeconds( mCurrSpacePartyData.remain_exchange_oksae_seconds );

        BuildHeroUI( form_castle );
        BuildMercenary();
    }

    /// <summary>
    /// Fills every slot with defaults first, then puts the user's own heroes over them, so slots
    /// the party leaves empty still show the default garrison.
    /// </summary>
    void BuildHeroUI( DataFormGuildCastleInfo castle_form )
    {
        List<tStruggleMercenaryData> hero_list = mCurrSpacePartyData.hero_list;

        // 방위 대원 영웅정보
        DataFormTempPostingHero form_hero = GameData.Instance.mTempPostingHero.Get( 4 + castle_form.grade_type );

        for( int i = 0; i < Heros.Length; ++i )
        {
            if( form_hero == null )
                break;

            int hero_no = form_hero.heros[ i ];
            DataFormHero form_hero_info = cDataUtil.GetDataFormHero( hero_no );
            if( form_hero_info == null )
                continue;

            int lv = form_hero_info.maxLv;

            // Default heroes use their table max level, strengthen 0, no costume, and are never
            // the leader.
            Heros[ i ].SetHero( hero_no, lv, 0, false, true, 0 );           
        }

        // 사용자 대원
        bool is_leader_setted = false;

        // Each party entry goes into the slot given by its slot_no, not by its list position;
        // entries whose mercenary_no is not among the user's heroes are skipped and leave the
        // default hero in that slot.
        for( int i = 0; i < hero_list.Count; ++i )
        {
            cHeroInfo user_hero = GlobalData.Instance.UserInfo.GetHero( hero_list[i].mercenary_no );
            if( user_hero == null )
                continue;

            int build_slot        = hero_list[i].slot_no;
            int hero_info_no      = user_hero.hero_info_no;
            int level             = user_hero.LevelInfo.Level;
            int strengthen_level  = user_hero.LevelInfo.currStrengthenLevel;
            bool is_leader        = (hero_list[i].is_leader == 1);
            int costum_info_no    = user_hero.CostumeInfo.costume_info_no;

            if( is_leader == true )
            {
                is_leader_setted = true;
            }                      

            Heros[ build_slot ].SetHero( hero_info_no, level, strengthen_level, is_leader, false, costum_info_no );
        }

        // If no entry is flagged as leader, slot 0 is marked as leader so a leader is always
        // shown.
        if( is_leader_setted == false )
        {
            Heros[ 0 ].SetLeader( true );
        }
    }

    /// <summary>
    /// Reads the hired soldier from raw JSON; the soldier counts as present only if
    /// mercenary_info_no exists and is above 0, otherwise the buy button is shown and the slot is
    /// emptied and hidden.
    /// </summary>
    void BuildMercenary()
    {
        JsonData hire_soldier = mCurrSpacePartyData.hire_soldier;

        if( hire_soldier.ContainKey( "mercenary_info_no" ) == true )
        {
            int hero_info_no = (int)hire_soldier["mercenary_info_no"];

            if( hero_info_no > 0 )
            {
                RemainSoldierParent.SetActive( true );
                BuyMercenary.SetActive( false );
                Mercenary.gameObject.SetActive( true );

                // level and strengthen are read without a key check, while left_use_cnt and
                // costume_info_no fall back to 0 when absent.
                int level            = (int)hire_soldier["level"];
                int strengthen_level = (int)hire_soldier["strengthen"];
                int remain_use_count = 0;
                if( hire_soldier.ContainKey( "left_use_cnt" ) == true )
                {
                    remain_use_count = (int)hire_soldier["left_use_cnt"];
                }
                int costum_info_no = 0;
                if( hire_soldier.ContainKey( "costume_info_no" ) == true )
                {
                    costum_info_no = (int)hire_soldier["costume_info_no"];
                }

                Mercenary.SetHero( hero_info_no, level, strengthen_level, false, false, costum_info_no );
                // Builds a "remaining/maximum" label in two colour tags, for example 2 uses left
                // out of NewLandDefine.MAX_SOLDIER_COUNT.
                RemainSoldierCount.text = LocalDefine.GetConcatString( "<FFCC00>", remain_use_count, "<FFFFFF>/" + NewLandDefine.MAX_SOLDIER_COUNT );

                return;
            }
        }

        BuyMercenary.SetActive( true );
        Mercenary.SetEmpty();
        Mercenary.gameObject.SetActive( false );

        RemainSoldierParent.SetActive( false );
    }

    void OnHireSoldierButton()
    {
        // Outside the allowed play days every action handler shows the same notice and loads the
        // Lobby scene when it is confirmed; the remaining handlers repeat this check.
        if( cGuildStruggleManager.Instance.IsPossiblePlayDate == false )
        {
            Popup top_popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY2" ) );
            top_popup.clickOk = () =>
            {
                SceneChanger.LoadLevel( "Lobby" );
            };
            return;
        }

        // The list reference is taken before the query; the purchase popup is opened only after
        // the query succeeds, and it receives this reference together with the current party data.
        List<tStruggleRegisteredHireSoldier.tSoldierInfo> register_soldier_list = cGuildStruggleManager.Instance.RegisterHireSoldier.registered_soldier_list;

        cGuildStruggleManager.Instance.FuncQuery.QueryGetRegisteredHireSoldierList( (cGuildStruggleQuery.EResult result ) =>
            {
                if( result == cGuildStruggleQuery.EResult.Success )
                {
                    GameObject         prefab        = LocalDefine.GetPopupPrefab( "Popup_BuyMercenary_GuildStruggle" );
                    GameObject         popup_go      = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefab );
                    cUIBuyMercenaryGuildStruggle form = popup_go.GetComponent<cUIBuyMercenaryGuildStruggle>();

                    form.SetData( mCurrSpacePartyData, register_soldier_list );
                }
             } );
    }

    /// <summary>
    /// Toggle handler for the first tab: picks entry 0, redraws, and returns to the refresh button
    /// so an exchange needs a fresh check for this space.
    /// </summary>
    public void OnSpaceTab1()
    {
        int space_count = mSpacePartyList.Count;

        if( space_count < 1 )
            return;

        mSpaceIndex         = 0;
        mCurrSpacePartyData = mSpacePartyList[0];

        BuildUI();

        ExchangeRefreshButton.SetActive( true );
        ExchangeButton.SetActive( false );
    }

    /// <summary>
    /// With fewer than two spaces the toggles are set back to the first tab and nothing is rebuilt.
    /// </summary>
    public void OnSpaceTab2()
    {
        int space_count = mSpacePartyList.Count;

        if( space_count < 2 )
        {
            SpaceTab1.value = true;
            SpaceTab2.value = false;
            return;
        }

        mSpaceIndex         = 1;
        mCurrSpacePartyData = mSpacePartyList[1];

        BuildUI();

        ExchangeRefreshButton.SetActive( true );
        ExchangeButton.SetActive( false );
    }

    void OnSpaceField()
    {
        if( cGuildStruggleManager.Instance.IsPossiblePlayDate == false )
        {
            Popup top_popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY2" ) );
            top_popup.clickOk = () =>
            {
                SceneChanger.LoadLevel( "Lobby" );
            };
            return;
        }

        // The castle form is fetched before the query so the closure can pass it to the field
        // popup after this popup has closed.
        DataFormGuildCastleInfo guild_castle_form = GameData.Instance.mGuildCastleInfo.Get( mCurrSpacePartyData.castle_info_no );
        if( guild_castle_form == null )
            return;

        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSpaceSearch( mCurrSpacePartyData.castle_info_no, (cGuildStruggleQuery.EResult result ) =>
            {
                if( result == cGuildStruggleQuery.EResult.Success )
                {
                    cGuildStruggleManager.Instance.OnMoveToSpaceStage();

                    // This popup closes before the field popup is created; the field popup is
                    // added with a null parent instead of under the popup event handler.
                    ClosePopup();

                    GameObject prefab = LocalDefine.GetPopupPrefab( "Popup_GuildStruggleSpaceField" );
                    GameObject popup  = NGUITools.AddChild( null, prefab );

                    cUIGuildStruggleSpaceField cs = popup.GetComponent<cUIGuildStruggleSpaceField>();
                    cs.SetData( guild_castle_form );
                    cs.SetOccupiedGuildData( cGuildStruggleManager.Instance.Search.GetOccypyingCastleData( mCurrSpacePartyData.castle_info_no ) );
                }
             } );
    }

    void OnGiveUpSpace()
    {
        if( cGuildStruggleManager.Instance.IsPossiblePlayDate == false )
        {
            Popup top_popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY2" ) );
            top_popup.clickOk = () =>
            {
                SceneChanger.LoadLevel( "Lobby" );
            };
            return;
        }

        // The give-up request is sent only after the yes/no popup is confirmed.
        Popup give_up_ask  = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_ASK_GIVE_UP_SPACE" ), Popup.Type.YESNO );
        give_up_ask.clickOk = () =>
            {
                RequestGiveUPSpace();
            };
    }

    /// <summary>
    /// Each query starts inside the previous callback, so my info, enemy info, guild info and
    /// search are refreshed in that order; only the search result is checked, and a failure there
    /// stops the chain before OnGiveUpSpace.
    /// </summary>
    void RequestGiveUPSpace()
    {
        int castle_info_no = mCurrSpacePartyData.castle_info_no;
        int space_num      = mCurrSpacePartyData.space_num;

        cGuildStruggleManager.Instance.FuncQuery.QueryGiveUpGuildStruggle( mCurrSpacePartyData.castle_info_no, mCurrSpacePartyData.space_num, ( cGuildStruggleQuery.EResult result ) =>
            {
                cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo( ( cGuildStruggleQuery.EResult result6 ) =>
                {
                    cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo( 0, 0, ( cGuildStruggleQuery.EResult result2 ) =>
                    {
                        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo( GlobalData.Instance.UserInfo.mGuildNo, ( cGuildStruggleQuery.EResult result3 ) =>
                        {
                            cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSearch( ( cGuildStruggleQuery.EResult result4 ) =>
                            {
                                if( result4 == cGuildStruggleQuery.EResult.Success )
                                {
                                    // With a current castle open, that castle's space list is
                                    // searched again before OnGiveUpSpace, whatever the search
                                    // returns; without one it is called at once.
                                    if( cGuildStruggleManager.Instance.CurrCastleInfo == null )
                                    {
                                        cGuildStruggleManager.Instance.OnGiveUpSpace();
                                    }
                                    else
                                    {
                                        int curr_castle_info_no = cGuildStruggleManager.Instance.CurrCastleInfo.castle_info_no;

                                        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSpaceSearch( curr_castle_info_no, ( cGuildStruggleQuery.EResult result5 ) =>
                                            {
                                                cGuildStruggleManager.Instance.OnGiveUpSpace();
                                            } );
                                    }
                                }
                            } );
                        } );
                    } );
                } );
            } );
    }

    /// <summary>
    /// Closes the popup when no occupied space remains; otherwise it resets to the first tab and
    /// rebuilds, and OnSpaceTab1 rebuilds once more and restores the refresh button.
    /// </summary>
    void CALLBACK_OnRecvedGiveUpSpace()
    {
        if( cGuildStruggleManager.Instance.MyInfo.space_party_list.Count == 0 )
        {
            ClosePopup();
        }
        else
        {
            SpaceTab1.value = true;
            SpaceTab2.value = false;

            InitCurrData( 0 );
            BuildUI();

            OnSpaceTab1();
        }
    }

    /// <summary>
    /// Checks run in order: play day, at least one stored token, then a remaining exchange interval
    /// of 0; each failed check shows a notice and stops.
    /// </summary>
    void OnExchangeOksae()
    {
        if( cGuildStruggleManager.Instance.IsPossiblePlayDate == false )
        {
            Popup top_popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY2" ) );
            top_popup.clickOk = () =>
            {
                SceneChanger.LoadLevel( "Lobby" );
            };
            return;
        }

        if( mCurrSpacePartyData.curr_token_cnt <= 0 )
        {
            Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_NONE_GET_OKSAE_POINT" ) );
            return;
        }

        if( mCurrSpacePartyData.remain_exchange_oksae_seconds > 0 )
        {
            Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_EXCHANGE_OKSAE_POINT_INTERVAL" ) );
            return;
        }

        int curr_oksae_count = 0;
        // Reads the user's count of the item with info number 60005, or 0 if the user has none.
        if( GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60005 ) != null )
        {
            curr_oksae_count = GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60005 ).mCount;
        }

        tGuildStruggleSearch.tMyOccupyCastleData my_occuped_castle_data = cGuildStruggleManager.Instance.Search.GetMyOccupyCastleData( mCurrSpacePartyData.castle_info_no );
        // The over-limit confirmation is asked only when the space's castle is in the search data
        // as one of mine; if the stored count plus the tokens to collect is above 9999, the user
        // must confirm, otherwise the request is sent directly.
        if( my_occuped_castle_data != null )
        {
            if( curr_oksae_count + mCurrSpacePartyData.curr_token_cnt > 9999 )
            {
                Popup give_up_ask  = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_DONT_GET_OVER_OKSAE_COUNT" ), Popup.Type.YESNO );
                give_up_ask.clickOk = () =>
                    {
                        QueryGetSeal();
                    };
            }
            else
            {
                QueryGetSeal();
            }
        }
        else
        {
            QueryGetSeal();
        }

        
    }

    /// <summary>
    /// On success the collected amount is shown from OksaeRewardData, the buttons go back to
    /// refresh, and the popup is rebuilt from the party data already held.
    /// </summary>
    void QueryGetSeal()
    {
        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleGetSeal( mCurrSpacePartyData.castle_info_no, mCurrSpacePartyData.space_num, ( cGuildStruggleQuery.EResult result ) =>
            {
                if( result == cGuildStruggleQuery.EResult.Success )
                {                       
                    tGuildStruggleGetOksae get_seal_result = cGuildStruggleManager.Instance.OksaeRewardData;

                    int item_no       = get_seal_result.token_item_no;
                    int item_info_no  = get_seal_result.token_item_info_no;
                    int add_token_cnt = get_seal_result.add_token_cnt;

                    // The reward item is built with add_token_cnt as its count; the popup is shown
                    // only when the item's table form resolves.
                    cItemInfo curr_oksae = new cItemInfo( item_no, item_info_no, true );   
                    curr_oksae.mCount    = add_token_cnt;

                    if( curr_oksae.mForm != null )
                    {
                        GameObject prefab = LocalDefine.GetPopupPrefab( "Popup_Reward_Get" );
                        GameObject popup  = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefab );

                        cUIPopupRewardItem popup_reward = popup.GetComponent<cUIPopupRewardItem>();
                        popup_reward.setData( DataString.Get( "UI_TEXT_GAIN_INFO" ), curr_oksae );
                    }

                    ExchangeRefreshButton.SetActive( true );
                    ExchangeButton.SetActive( false );

                    BuildUI();
                }
                else if( Protocol.GetResult( ServerCmd.GUILD_STRUGGLE_GET_SEAL ).Status == 401 ) // 401 - 오색의조각 획득 숫자 초과, 버튼 갱신
                {
                    cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo( ( cGuildStruggleQuery.EResult result6 ) =>
                    {
                        cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo( 0, 0, ( cGuildStruggleQuery.EResult result2 ) =>
                        {
                            cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo( GlobalData.Instance.UserInfo.mGuildNo, ( cGuildStruggleQuery.EResult result3 ) =>
                            {
                                cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSearch( ( cGuildStruggleQuery.EResult result4 ) =>
                                {
                                    if( result4 == cGuildStruggleQuery.EResult.Success )
                                    {
                                        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSpaceSearch( mCurrSpacePartyData.castle_info_no, ( cGuildStruggleQuery.EResult result5 ) =>
                                        {
                                            cGuildStruggleManager.Instance.OnGiveUpSpace();
                                        } );
                                    }
                                } );
                            } );
                        } );
                    } );
                }
             } );
    }

    void OnGarrisonManagement()
    {
        if( cGuildStruggleManager.Instance.IsPossiblePlayDate == false )
        {
            Popup top_popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY2" ) );
            top_popup.clickOk = () =>
            {
                SceneChanger.LoadLevel( "Lobby" );
            };
            return;
        }

        // Opens hero management in guild-struggle space mode for the selected tab; the returned
        // object is not used, and onResume redraws when this popup comes back.
        cUIHeroManagement heroManagement = cUIHeroManagement.MakeHeroManagement( cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space, mSpaceIndex );        
    }

    /// <summary>
    /// The count of occupied spaces is kept before refreshing so a lost space can be detected
    /// afterwards.
    /// </summary>
    void OnExchangeRefresh()
    {
        if( cGuildStruggleManager.Instance.IsPossiblePlayDate == false )
        {
            Popup top_popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY2" ) );
            top_popup.clickOk = () =>
            {
                SceneChanger.LoadLevel( "Lobby" );
            };
            return;
        }

        int prev_occupy_space_count = cGuildStruggleManager.Instance.MyInfo.occupy_space_count;

        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo( ( cGuildStruggleQuery.EResult result ) =>
            {
                if( result == cGuildStruggleQuery.EResult.Success )
                {
                    cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo( 0, 0, ( cGuildStruggleQuery.EResult result2 ) =>
                        {
                            if( result2 == cGuildStruggleQuery.EResult.Success )
                            {
                                int curr_occupy_space_count = cGuildStruggleManager.Instance.MyInfo.occupy_space_count;

                                // If the count changed, a space was lost, so the search data is
                                // refreshed and a notice closes the popup on confirm; if it is the
                                // same, the exchange button replaces the refresh button and the
                                // current tab is redrawn from the new data.
                                if( prev_occupy_space_count != curr_occupy_space_count )
                                {
                                    cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSearch( ( cGuildStruggleQuery.EResult result3 ) =>
                                        {
                                            if( result3 == cGuildStruggleQuery.EResult.Success )
                                            {
                                                Popup top_popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_GUILD_STRUGGLE_DEFENCE_FAIL_CLOSE_POPUP" ) );
                                                top_popup.clickOk = () =>
                                                {
                                                    ClosePopup();
                                                };
                                            }
                                        } );
                                }
                                else
                                {
                                    ExchangeRefreshButton.SetActive( false );
                                    ExchangeButton.SetActive( true );

                                    RefreshCurrData();

                                    BuildUI();
                                }
                            }
                        } );
                }
            } );
    }



    /// <summary>
    /// Re-reads the selected tab's data when the popup resumes, so changes made in screens opened
    /// from here are shown.
    /// </summary>
    protected override void onResume()
    {
        base.onResume();

        RefreshCurrData();
        BuildUI();
    }

    #endregion

}
