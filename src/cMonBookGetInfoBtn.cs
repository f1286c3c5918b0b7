/*
 * Drives one row in a list of places where something can be obtained. setData shows the stage
 * name, decides whether the player can enter that stage now, and greys the row out if not. The
 * open flag and close reason computed there are cached and read later by doGoToGetScene, so
 * setData must run before a click. A click either shows the cached reason or routes by stage type
 * to a field, the daily dungeon, the colosseum or the guild battle scene. Field stages first fetch
 * clear info from the server when none is held for that field, and continue to the field only
 * after that request succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class cMonBookGetInfoBtn : cUIScrollListBase
{
    /// <summary>
    /// Callback that GetFieldClearInfo runs after a successful request.
    /// </summary>
    public delegate void MonBookGetInfoDelegate();

    public UISprite mSprBackground;
    public UILabel mLblGetInfo;

    DataFormStage mFormStage;
    
    /// <summary>
    /// Set in setData and read by doGoToGetScene to choose between entering and showing
    /// mCloseReasonText, which is filled only when the stage is closed.
    /// </summary>
    bool mIsOpen;
    string mCloseReasonText;

    #region Public 함수
    public void setData(DataFormStage form)
    {
        mFormStage = form;
        mLblGetInfo.text = mFormStage.stage_name;
        DataFormField field = GameData.Instance.mField.Get(mFormStage.field_info_no);
        // Hard fields get the localized difficulty text appended in parentheses after the stage
        // name.
        if (field != null && field.fieldType == Types.FIELD_TYPE_HARD)
        {
            mLblGetInfo.text =  LocalDefine.GetConcatString(mFormStage.stage_name, "(", DataString.Get("UI_TEXT_DIFFICULTY_HARD"), ")");
        }

        mIsOpen = IsOpen();
        if (mIsOpen)
        {
            mLblGetInfo.color = Color.white;

            // The label and the UIButton's idle and hover colours are set together, so the row
            // keeps its white or grey tint when hovered; UpdateColor applies the tint at once.
            UIButton button = base.gameObject.GetComponent<UIButton>();
            button.defaultColor = Color.white;
            button.hover = Color.white;
            button.UpdateColor(true, true);
        }
        else
        {
            mCloseReasonText = GetCloseReason();

            Color closeColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            mLblGetInfo.color = closeColor;

            UIButton button = base.gameObject.GetComponent<UIButton>();
            button.defaultColor = closeColor;
            button.hover = closeColor;
            button.UpdateColor(true, true);
        }
    }
    #endregion

	#region Private 함수
    /// <summary> 해당 스테이지를 플레이 할 수 있는지 여부 </summary>
    bool IsOpen()
    {
        // Stage types not listed here count as closed.
        switch (mFormStage.type)
        {
            case (int)StageType.LightNormalMagic:
            case (int)StageType.FireNormalMagic:
            case (int)StageType.WaterNormalMagic:
            case (int)StageType.WindNormalMagic:
            case (int)StageType.LightHardMagic:
            case (int)StageType.FireHardMagic:
            case (int)StageType.WaterHardMagic:
            case (int)StageType.WindHardMagic:
            case (int)StageType.LightNightMare:
            case (int)StageType.FireNightMare:
            case (int)StageType.WaterNightMare:
            case (int)StageType.WindNightMare:
            case (int)StageType.NormalField:
            case (int)StageType.HardField:
            case (int)StageType.EliteField:
                {
                    return GlobalData.Instance.UserInfo.mField.IsOpenStage(mFormStage);
                }
            case (int)StageType.EventField:
                {
                    return GlobalData.Instance.UserInfo.mField.IsOpenStage(mFormStage);
                }
            case (int)StageType.Daily:
                {
                    return GlobalData.Instance.UserInfo.mField.IsOpenStage(mFormStage);
                }
            case (int)StageType.COLOSSEUM:
                {
                    // The colosseum opens at lord level 5 or higher, which matches the message
                    // GetCloseReason gives for it.
                    return GlobalData.Instance.UserInfo.LordInfo.Level >= 5;
                }
            case (int)StageType.GUILD_BATTLE:
                {
                    // Guild battle needs both the weekday encoded in the field number (see
                    // IsToday) and a guild number other than zero.
                    return (IsToday() && GlobalData.Instance.UserInfo.mGuildNo != 0) == true;
                }
            case (int)StageType.GUILD_WAR:
                {
                    return (GlobalData.Instance.UserInfo.mGuildNo != 0);
                }
        }

        return false;
    }

    /// <summary>
    /// Maps today's weekday to a daily field number: Monday (1) gives 301 and Saturday (6) gives
    /// 306; Sunday is 0 in DayOfWeek, so it is sent to 306 as well and shares the weekend dungeon.
    /// </summary>
    int TodayOpenDungeonDaily()
    {
        DateTime time = cTime.ToDateTime(cTime.Now_Unix);
        if (time.DayOfWeek != DayOfWeek.Sunday) return 300 + (int)time.DayOfWeek;
        else return 300 + 6;	// 일요일은 0이므로 6으로 더한다.
    }

    /// <summary>
    /// Gives the first stage number of a daily field, with successive days 9 apart; for example 303
    /// gives 30019, and any other field number gives 0.
    /// </summary>
    int DungeonDailyFirstStageInfoNo( int daily_field_info_no )
    {
        switch ( daily_field_info_no)
        {
            case 301:	// 월
            {
                return 30001;
            }
            case 302:	// 화
            {
                return 30010;
            }
            case 303:	// 수
            {
                return 30019;
            }
            case 304:	// 목
            {
                return 30028;
            }
            case 305:	// 금
            {
                return 30037;
            }
            case 306:	// 토, 일
            {
                return 30046;
            }
                
        }

        return 0;
    }

    /// <summary>
    /// 오늘이 해당 스테이지의 요일인가?
    /// </summary>
    /// <returns></returns>
    bool IsToday()
    {
        // The last digit of the field number encodes its weekday: field 304 gives 4 and matches
        // Thursday, 6 matches both Saturday and Sunday, and 0 or 7 to 9 never match.
        int week_number = mFormStage.field_info_no % 10;

        DateTime time = cTime.ToDateTime(cTime.Now_Unix);
        switch (week_number)
        {
            case 1:
                return (time.DayOfWeek == DayOfWeek.Monday);
            case 2:
                return (time.DayOfWeek == DayOfWeek.Tuesday);
            case 3:
                return (time.DayOfWeek == DayOfWeek.Wednesday);
            case 4:
                return (time.DayOfWeek == DayOfWeek.Thursday);
            case 5:
                return (time.DayOfWeek == DayOfWeek.Friday);
            case 6:
                return ((time.DayOfWeek == DayOfWeek.Saturday) || (time.DayOfWeek == DayOfWeek.Sunday));
        }

        return false;
    }

    /// <summary>
    /// 주말에 해당하는 던전인가? (토, 일)
    /// </summary>
    /// <returns></returns>
    bool IsWeekend()
    {
        DateTime time = cTime.ToDateTime(cTime.Now_Unix);
        return ((time.DayOfWeek == DayOfWeek.Saturday) || (time.DayOfWeek == DayOfWeek.Sunday));
    }

    /// <summary>
    /// Picks the localized message shown when IsOpen returned false; the case list follows IsOpen,
    /// and unlisted types give an empty string, which doGoToGetScene then shows as the popup text.
    /// </summary>
    string GetCloseReason()
    {
        switch (mFormStage.type)
        {
            case (int)StageType.LightNormalMagic:
            case (int)StageType.FireNormalMagic:
            case (int)StageType.WaterNormalMagic:
            case (int)StageType.WindNormalMagic:
            case (int)StageType.LightHardMagic:
            case (int)StageType.FireHardMagic:
            case (int)StageType.WaterHardMagic:
            case (int)StageType.WindHardMagic:
            case (int)StageType.LightNightMare:
            case (int)StageType.FireNightMare:
            case (int)StageType.WaterNightMare:
            case (int)StageType.WindNightMare:
            case (int)StageType.NormalField:
            case (int)StageType.HardField:
            case (int)StageType.EventField:
            case (int)StageType.EliteField:
                {
                    return DataString.Get("UI_TEXT_NOT_OPEN_STAGE");
                }
            case (int)StageType.Daily:
                {
                    // A daily stage on the wrong weekday gets the not-today message; otherwise it
                    // is closed by field progress.
                    if (IsToday() == false)
                    {
                        return DataString.Get("UI_TEXT_NOT_TODAY_STAGE");
                    }

                    return DataString.Get("UI_TEXT_NOT_OPEN_STAGE");
                }
            case (int)StageType.COLOSSEUM:
                {
                    return DataString.Get("UI_ALERT_YOU_MUST_OVER_LORDLEVEL5");
                }
            case (int)StageType.GUILD_BATTLE:
            {
                // The weekday is checked first, so a player without a guild on the wrong day sees
                // the not-today message rather than the guild one.
                if (IsToday() == false)
                {
                    return DataString.Get("UI_TEXT_NOT_TODAY_STAGE");
                }

                return DataString.Get("UI_ALERT_YOU_MUST_JOIN_THE_GUILD");
            }
            case (int)StageType.GUILD_WAR:
            {
                return DataString.Get("UI_ALERT_YOU_MUST_JOIN_THE_GUILD");
            }
        }

        return string.Empty;
    }

    void doGoToGetScene()
    {
        // A closed row only shows the reason cached in setData and never navigates.
        if (mIsOpen == false)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), mCloseReasonText);
            return;
        }
        
        switch (mFormStage.type)
        {
            case (int)StageType.LightNormalMagic:
            case (int)StageType.FireNormalMagic:
            case (int)StageType.WaterNormalMagic:
            case (int)StageType.WindNormalMagic:
            case (int)StageType.LightHardMagic:
            case (int)StageType.FireHardMagic:
            case (int)StageType.WaterHardMagic:
            case (int)StageType.WindHardMagic:
            case (int)StageType.LightNightMare:
            case (int)StageType.FireNightMare:
            case (int)StageType.WaterNightMare:
            case (int)StageType.WindNightMare:
            case (int)StageType.NormalField:
            case (int)StageType.HardField:
            case (int)StageType.EventField:
            case (int)StageType.EliteField:
                {
                    // 필드에 들어왔을때 최고 스테이지 정보를 불러들이지 않는 텀이 발생하여 AA진행중 들어온다.
                    // 그래서 처음에 진입할때 최고 스테이지정보를 긁어온다.

                    cFieldClearCountRewardInfo rewardInfo = GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.GetFieldClearCountRewardInfo(mFormStage.field_info_no);
                    // 최초 진입일 경우
                    if (rewardInfo == null)
                    {
                        // There is no clear-count reward entry on first entry, so clear info is
                        // fetched and GotoField runs only after the request succeeds; a later
                        // click finds the entry and goes straight to the field.
                        GetFieldClearInfo(GotoField);
                    }
                    else
                    {
                        GotoField();
                    }
                    break;
                }
            case (int)StageType.Daily:
                {
                    GotoDailyDungeon();
                    break;
                }
            case (int)StageType.COLOSSEUM:
                {
                    GotoColosseum();
                    break;
                }
            case (int)StageType.GUILD_BATTLE:
            {
                GotoGuildBattle();
                break;
            }
            case (int)StageType.GUILD_WAR:
            {
                GotoGuildWar();
                break;
            }
        }
    }

    public void GetFieldClearInfo(MonBookGetInfoDelegate callback = null)
    {
        // The screen is locked for the network call, and OnFinish unlocks it whether or not the
        // call succeeded.
        ScreenLock.Instance.LockNetwork();
        
        // OnFinish is assigned before the request is sent so that it is in place when the request
        // completes; the callback runs only on success.
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                if (callback != null)
                {
                    callback();
                }
            }
        };
        // ResultFieldClearInfo handles the reply for this field number.
        Protocol.FieldClearInfo(mFormStage.field_info_no, new tNetworkReceiver(this, ResultFieldClearInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultFieldClearInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;

        switch (status)
        {
            case 200:
                {
                    // Storing the reply is what makes doGoToGetScene skip this request for the
                    // same field next time.
                    GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.Add(res.ResultJson);

                    JsonData stage_list = res.ResultJson["stages"];

                    // Resets best stars and clear counts for the daily field's stages, and the
                    // loop then writes per-stage values from the reply.
                    GameData.Instance.mStages.FormatToBestStarAndClearCntByFieldInfoNo(LocalDefine.DAILY_FIELD_INFO_NO);

                    var cnt = stage_list.Count;
                    var stage_data = GameData.Instance.mStages;

                    for (int i = 0; i < cnt; i++)
                    {
                        // Each reply entry overwrites the best star count and clear count of the
                        // matching local stage.
                        var stage = stage_data.GetStage((int)stage_list[i]["stage_info_no"]);
                        stage.bestStarCnt = (int)stage_list[i]["best_star_cnt"];
                        stage.clearCnt = (int)stage_list[i]["clear_cnt"];
                    }

                    // 1 passes the step on as a success; the failure paths below pass 0.
                    next_step_callback(1);
                    break;
                }
            default:
                {
                    // Global errors report failure without a popup.
                    if (res.is_global_error == true)
                    {
                        next_step_callback(0);
                        return;
                    }
                    
                    // Other errors show a popup; closing it reports failure and loads the previous
                    // scene.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
                    {
                        next_step_callback(0);
                        
                        SceneChanger.LoadLevelPrev();
                    };
                }
                break;
        }
    }

    void GotoDailyDungeon()
    {
        List<MetaData.cSpecialFieldDataInfo> specialfielddata = MetaData.SpecialFieldDataList;
        MetaData.cSpecialFieldDataInfo infoDailyDungeon = null;
        // The loop does not break, so when several entries have the daily field type, the last one
        // is used.
        for ( int i=0; i< specialfielddata.Count; ++i )
        {
            if( specialfielddata[i].field_type == Types.FIELD_TYPE_DAILY )
                infoDailyDungeon = specialfielddata[i];
        }

        // Only the daily dungeon currently listed in the special field data can be entered;
        // another daily field, or no listed entry, shows the today-dungeon warning instead.
        if ( ( null == infoDailyDungeon ) ||
            ( infoDailyDungeon.field_info_no != mFormStage.field_info_no ) )
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_TODAYDUNGEON_WARNING"));
            return;
        }

        // The stage's place in its field's stage list is stored as the difficulty index, the
        // index the daily dungeon popup reads that list with.
        cCustomPrefs.SetInt(PlayerPrefsString.GetDailyDungeonDifficultyIndex(), GameData.Instance.mStages.GetStages(mFormStage.field_info_no).FindIndex(s => s.stage_info_no == mFormStage.stage_info_no));
        cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.BattleField_Daily);
    }

    void GotoField()
    {
        // The three atlases are loaded synchronously up front and handed to the field popup below.
        List<UIAtlas> atlasImmediatelys = new List<UIAtlas>();

        string[] atlasNames = { "Icon_Item", "Icon_Weapon", "cs_icon_character" };
        for (int i = 0; i < atlasNames.Length; i++)
        {
            atlasImmediatelys.Add(cAtlasManager.Instance.LoadAtlasImmediately(atlasNames[i]));
        }
        
        // Integer division selects fields numbered 300 to 399 (305 / 100 = 3), which take the
        // daily dungeon path straight into the BattleField scene.
        if ((mFormStage.field_info_no / 100) == 3)
        {
            int stage_info_no = 0;

            // 오늘일경우 바로 들어간다.
            if (IsToday())
            {
                stage_info_no = mFormStage.stage_info_no;
            }
            // 오늘이 아닐경우 오늘에 맞는 스테이지번호로 바꾸어서 넘겨준다.
            else
            {
                // On another weekday the stage is replaced with the first stage of today's
                // dungeon; a Tuesday gives 302 and then 30010.
                stage_info_no = DungeonDailyFirstStageInfoNo( TodayOpenDungeonDaily() );
            }

            GlobalData.Instance.CoreType = ECoreType.Normal;
            ATManager.getInstance().ShowSubContent();
            // The world number is derived from the chosen stage number, so both statics describe
            // the same stage before the scene loads.
            cBattleField.mBattleWorldNo = LocalDefine.GetWorldNoWithStageInfoNo(stage_info_no);
            cFieldData.mSelectStageNo = stage_info_no;
            SceneChanger.LoadLevel("BattleField");
        }
        else
        {
            GlobalData.Instance.CoreType = ECoreType.Normal;
            // Other fields open the map choice popup under the popup event handler, whose cancel
            // button only closes it.
            GameObject goMapChoice = LocalDefine.GetPopupPrefab("Popup_02ChoiceMap");
            GameObject miscChoiceObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, goMapChoice);
            cUIStageInfo stageInfoUI = miscChoiceObject.GetComponent<cUIStageInfo>();
            stageInfoUI.setData(atlasImmediatelys.ToArray(), mFormStage);
            stageInfoUI.clickCancel = delegate()
            {
                stageInfoUI.ClosePopup();
            };

            GlobalStageSetting.Instance().SetStage(mFormStage);
        }
    }

    void GotoColosseum()
    {
        SceneChanger.LoadLevel("ColosseumLobby");
    }

    void GotoGuildBattle()
    {
        SceneChanger.LoadLevel("GuildBattleTeamLobby");
    }

    void GotoGuildWar()
    {
        // Guild war only shows a notice and loads no scene.
        Popup.Show(DataString.Get("UI_ALERT_IS_UPDATE_GUILD_WAR"));
    }
	#endregion
}
