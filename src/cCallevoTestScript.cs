/*
 * Sets up shared fonts, atlases and frame rate when the scene loads, then waits for a server
 * button. The button sets Connector.mTargetType and opens the additive Patch scene. When patching
 * finishes, game data is formatted, the string table is read from Text, game data loads, and
 * cTitleNetwork takes over. The class also holds test helpers that read battle-result and reward
 * JSON. They write the server's values into GlobalData's user and lord info and into MetaData's
 * reward stores, then open result popups. Procs runs a fixed sample through WinBattleDaily, so the
 * GameData and GlobalData singletons must already be loaded.
 */
using UnityEngine;
/**
* 테스트% 설정, 싱글톤을 사용중이므로 로드 이후에만 정상적으로 동작함.
*/
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.EventSystems;

public class cCallevoTestScript : cTitleBase
{
    /// <summary>
    /// String table asset; the patch-complete callback reads it into GameData.Instance.mString with
    /// a DBReaderString.
    /// </summary>
    public TextAsset Text;
    /// <summary>
    /// Receives the flip count from the card-choice popup; CardChoice passes 0 when it shows no
    /// popup.
    /// </summary>
    public delegate void CardSelectResultDelegate(int flip_count);

    /// <summary>
    /// Added in Awake; DoNetwork calls through it, so it needs Awake to have run first.
    /// </summary>
    cTitleNetwork mTitleNetwork = null;

    public GameObject mTestUIObject = null;
    /// <summary>
    /// Copied into DataFormHero.temp_icon_atlas in Awake.
    /// </summary>
    public UIAtlas temp_atlas;

    /// <summary>
    /// Hidden in Awake, shown in Start, and hidden again in doGameLoad once loading begins.
    /// </summary>
    public GameObject mButtons = null;



    /// <summary>
    /// Passed to the stage info popup in TestShowStageInfoPopup.
    /// </summary>
    public UIAtlas[] mAtalas;
    /// <summary>
    /// Registered by asset name into LocalDefine.gGlobalAtlas in Awake; null slots are skipped.
    /// </summary>
    public UIAtlas[] GlobalAtlas;

    /// <summary>
    /// Star count taken just before WinBattle(JsonData) overwrites it, so the card-choice popup can
    /// show the value from before the battle.
    /// </summary>
    int mPreStar;
 
    void Awake()
    {
        cCustomPrefs.Load_GlobalData();
        LocalDefine.TRUE_TYPE_FONT = Resources.Load("Font/08SeoulNamsanEB") as Font;
        // Cleared before refilling, so entries from an earlier Awake don't remain.
        LocalDefine.gGlobalAtlas.Clear();
        for (int i = 0; i < GlobalAtlas.Length; i++)
        {
            if (GlobalAtlas[i] == null)
                continue;

            LocalDefine.gGlobalAtlas.Add(GlobalAtlas[i].name, GlobalAtlas[i]);
        }
        mTestUIObject.SetActive(false);

        mButtons.SetActive(false);

        //타겟 프레임이 설정되어 있지 않은경우, 저성능 기본설정은 24프레임으로 설정.
        int frameRate = cCustomPrefs.GetInt(PlayerPrefsString.GetTargetFrameRate(), 26);
        // Maps the stored rate (26 when none is stored) into three bands: above 26 gives 30, 16 or
        // less gives 16, and 17 to 26 gives 26. For example, 60 becomes 30 and 20 becomes 26.
        if (frameRate > 26)
        {
            //30frame이하로만
            Application.targetFrameRate = 30;
        }
        else if (frameRate <= 16)
        { //서버차이때문에 16의경우에만 16유지 (20FPS로보임 / 26일 경우24로보임)
            Application.targetFrameRate = 16;
        }
        else
        {
            //서버차이때문에 26으로하면 로컬24서버30, 20으로하면 로컬 18,서버22로 차이나서 26으로 넘길(24프레임 기본다만 서버20으로 찍히고있음)
            Application.targetFrameRate = 26;
        }

        // Runs only when the applied rate differs from the stored value, for example stored 60 and
        // applied 30. It then writes the stored value back and saves global data. With nothing
        // stored, the default 26 maps to 26 and nothing is saved.
        if (Application.targetFrameRate != frameRate)
        {
            cCustomPrefs.SetInt(PlayerPrefsString.GetTargetFrameRate(), frameRate, false);
            cCustomPrefs.Save_GlobalData();
        }

        DataFormHero.temp_icon_atlas = temp_atlas;

        // Created at runtime, so the scene needs no cTitleNetwork placed in advance.
        mTitleNetwork = gameObject.AddComponent<cTitleNetwork>();
    }
    void Start()
    {
        // Shows the server buttons only after Awake has finished the global setup.
        mButtons.SetActive(true);
    }

    void Update()
    {
    }

    public void GoPatch()
    {
        // The handler is set before the Patch scene loads, so it is in place when patching ends.
        // It formats GameData, then reads the string table into GameData.Instance.mString, then
        // starts doGameLoad.
        PatchManager.OnComplete = () =>
        {
            GlobalData mData = GlobalData.Instance;
            GameData.Instance.Format();
            DBReaderString reader = new DBReaderString(GameData.Instance.mString);
            reader.Load(Text);
            doGameLoad();
        };

        // Additive, so this scene and its component stay loaded and can receive the completion
        // callback.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Patch", LoadSceneMode.Additive);

    }




    /// <summary>
    /// 로컬서버
    /// </summary>
    public void doDefaultServerPlay1()
    {
        // The four server buttons differ only in the target value they set (0 to 3) before
        // GoPatch.
        Connector.mTargetType = 0;
        GoPatch();
    }

    /// <summary>
    /// 밸런스테스트서버
    /// </summary>
    public void doBalanceTestServerPlay1()
    {
        Connector.mTargetType = 1;
        GoPatch();
    }

    /// <summary>
    /// 테트리스서버
    /// </summary>
    public void doTetrisTestServerPlay1()
    {
        Connector.mTargetType = 2;


        GoPatch();
    }

    /// <summary>
    /// 테스트서버
    /// </summary>
    public void doObsaraTestServerPlay1()
    {
        Connector.mTargetType = 3;


        GoPatch();
    }









    /// <summary>
    /// 게임이 전부 로드완료된후 시작되는 부분
    /// </summary>
    void doGameLoad()
    {
        // Hides the buttons so another server can't be chosen while data loads.
        mButtons.SetActive(false);
        dataLoad();
    }

    /// <summary>
    /// 패치가 완료되엇다면 완료완료된후 JSON 데이터를 파서, 적용시킴
    /// 게임 데이터를 전부 로드하는 부분
    /// * 필요하다면 프로그래스 추가가능.
    /// </summary>
    void dataLoad()
    {
        // The callback is set before Load is called, so it is in place however soon loading ends;
        // networking starts only after game data is ready.
        GameData.Instance.OnLoadComplete = () =>
        {
            DoNetwork();
        };

        GameData.Instance.Load(null);
    }
    void DoNetwork()
    {
        // Passes this scene as the title owner; the completion callback does nothing.
        mTitleNetwork.DoNetwork(() =>
        {
           
        }, this, null);
    }



    public void TestShowStageInfoPopup(DataFormStage stageData)
    {
        //============== PROC ================
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_02ChoiceMap");
        // Parented under the popup event handler's object; SetLayer below copies that object's
        // layer onto the whole popup hierarchy.
        GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIStageInfo stageInfoUI = uiObj.GetComponent<cUIStageInfo>();
        stageInfoUI.setData(mAtalas, stageData);
        NGUITools.SetLayer(uiObj, UICamera.popupEventHandler.gameObject.layer);
        // Cancel only closes the popup; the stage stays registered in GlobalStageSetting.
        stageInfoUI.clickCancel = delegate
        {
            stageInfoUI.ClosePopup();
        };
        GlobalStageSetting.Instance().SetStage(stageData);
    }

    /// <summary>
    /// Applies a daily battle result. Wave rewards are recorded first, then first-clear items and
    /// any first-clear mercenary are added. Gold, star, AP and honor are overwritten from
    /// first_clear_item when it is present. Lord exp and level are updated, and the result popup
    /// opens with no card choice (perfect clear 0, cards null, flip count 0).
    /// </summary>
    void WinBattleDaily(JsonData battle_complete_data)
    {
        //클리어 정보
          WinBattleForReward(battle_complete_data["reward_info"]);
          int user_level = (int)battle_complete_data["hero_level"];
          int user_exp = (int)battle_complete_data["hero_exp"];
          int hunt_gold = (int)battle_complete_data["hunt_gold"];
          int rank = (int)battle_complete_data["clear_rank"];
          //최초 클리어
          List<cItemInfo> first_clear_item_list = new List<cItemInfo>();
          bool isExistItem = false;
          JsonData first_clear_item = null;
          JsonData item_data = null;
          // first_clear_item stays null when the key is absent, which skips both the item list and
          // the currency update below.
          if (battle_complete_data.ContainKey("first_clear_item"))
              first_clear_item = battle_complete_data["first_clear_item"];
          //획득 아이템 리스트
          if (first_clear_item != null && first_clear_item.ContainKey("receive_item_info_list"))
          {
              item_data = first_clear_item["receive_item_info_list"];
              isExistItem = item_data.Count > 0;
              for (int i = 0; i < item_data.Count; i++)
              {
                  JsonData item = item_data[i];

                  // item_no defaults to 0 and is_open defaults to 1. An item gets an added count
                  // only when is_open is explicitly 0 and an item_no is given.
                  int item_no = 0;

                  if (item.ContainKey("item_no"))
                      item_no = (int)item["item_no"];

                  int item_info_no = (int)item["item_info_no"];
                  int item_cnt = (int)item["item_cnt"];
                  int isOpen = 1;
                  if (item.ContainKey("is_open"))
                      isOpen = (int)item["is_open"];

                  //아이템 개방되지 않으면 갯수 추가
                  if (isOpen == 0 && item_no != 0)
                  {
                      GlobalData.Instance.UserInfo.AddItemAddCount(item_no, item_info_no, item_cnt);
                  }

                  var data = new cItemInfo(item_no, item_info_no, true);
                  data.mCount = item_cnt;
                  first_clear_item_list.Add(data);
              }
              // Replaces the stored first-clear list only when receive_item_info_list exists;
              // otherwise the earlier list stays.
              MetaData.mMissionFieldClearReward.mItemList = first_clear_item_list;
          }
          //최초 클리어 용병보상이 있다면 획득 처리
          JsonData first_clear_mercenary = null;
          // Each mercenary field defaults to 0 when missing; a hero is added only when
          // mercenary_info_no is above 0.
          int mercenary_no = 0;
          int mercenary_info_no = 0;
          int mercenary_level = 0;
          int mercenary_exp = 0;
          if (battle_complete_data.ContainKey("first_clear_mercenary"))
              first_clear_mercenary = battle_complete_data["first_clear_mercenary"];

          if (first_clear_mercenary != null)
          {
              if (first_clear_mercenary.ContainKey("mercenary_no"))
                  mercenary_no = (int)first_clear_mercenary["mercenary_no"];

              if (first_clear_mercenary.ContainKey("mercenary_info_no"))
                  mercenary_info_no = (int)first_clear_mercenary["mercenary_info_no"];

              if (first_clear_mercenary.ContainKey("mercenary_level"))
                  mercenary_level = (int)first_clear_mercenary["mercenary_level"];

              if (first_clear_mercenary.ContainKey("mercenary_exp"))
                  mercenary_exp = (int)first_clear_mercenary["mercenary_exp"];

              if (mercenary_info_no > 0)
              {
                  var heroInfo = GlobalData.Instance.UserInfo.AddNewHero(mercenary_no, mercenary_info_no);
                  if (heroInfo != null)
                  {
                      heroInfo.LevelInfo.Exp = mercenary_exp;
                  }
              }
          }
          cUserInfo mUserInfo = GlobalData.Instance.UserInfo;
          cLordInfo mLordInfo = GlobalData.Instance.LordInfo;
          // Taken before LordInfo.Exp is overwritten below. For example, a lord exp of 29000 and a
          // hero_exp of 29747 give 747.
          int getExp = user_exp - mLordInfo.Exp;
          //현재 용사경험치
          if (first_clear_item != null)
          {
              int after_gold = (int)first_clear_item["current_gold"];
              int add_gold = (int)first_clear_item["add_gold"];
              int after_star = (int)first_clear_item["current_star"];
              int add_star = (int)first_clear_item["add_star"];
              int after_ap = (int)first_clear_item["current_ap"];
              int add_ap = (int)first_clear_item["add_ap"];
              int after_max_ap = (int)first_clear_item["max_ap"];
              int after_honor = (int)first_clear_item["current_honor"];
              int add_honor = (int)first_clear_item["add_honor"];
              int hounor_item = (int)first_clear_item["honor_item_no"];
              MetaData.mMissionFieldClearReward.setDataItem(first_clear_item);
              mLordInfo.Exp = user_exp;
              mUserInfo.mGold = after_gold;
              mUserInfo.mStar = after_star;
              mUserInfo.mAp = after_ap;
              mUserInfo.mApMax = after_max_ap;
              // Passes the absolute current honor from the server as the count, not the amount
              // added.
              mUserInfo.AddItem(hounor_item, 10601, after_honor);
          }
          //최초용병보상
          if (mercenary_info_no > 0)
          {
              MetaData.mMissionFieldClearReward.setDataHero(mercenary_no, mercenary_info_no, mercenary_level, mercenary_exp);
          }

          mLordInfo.Level = user_level;
          // mUserInfo.mStar is the server's current star when first_clear_item was present, and
          // otherwise the value from before.
          WinBattle(rank, mUserInfo.mStar, hunt_gold, getExp, 0, null, 0);
    }



    /// <summary>
    /// Applies a normal battle result. It records wave rewards, builds the three card choices
    /// (which can add a hero), reads the ticket, rank and perfect-clear flag, and overwrites the
    /// user's currencies from first_clear_reward. It then opens the card choice and, once that
    /// closes, the win popup.
    /// </summary>
    void WinBattle(JsonData battle_complete_data)
    {
        //클리어 정보
        WinBattleForReward(battle_complete_data["reward_info"]);
        //카드 셀렉 
        cCardSelectInfo[] select_card_info = WinBattleForCardSelect(battle_complete_data);



        //얻었을 동료 티켓(luckypick)
        int ticket_no = WinBattleForTicketNo(battle_complete_data);
        //별점
        int rank = (int)battle_complete_data["clear_rank"];
        //완벽클리어
        int first_perfect_clear = (int)battle_complete_data["first_perfect_clear"];

        int user_level = (int)battle_complete_data["hero_level"];
        int user_exp = (int)battle_complete_data["hero_exp"];
        int hunt_gold = (int)battle_complete_data["hunt_gold"];


        //최초 클리어
        List<cItemInfo> first_clear_item_list = new List<cItemInfo>();
        JsonData first_clear_item = battle_complete_data["first_clear_reward"];

        // Runs once, giving a single entry with item_no 1, item_info_no 21001 and count 10;
        // first_clear_reward is not read for this list.
        for (int i = 0; i < 1; i++)
        {
            int item_no = i + 1;
            int item_info_no = 21001;
            int item_cnt = 10;
            var data = new cItemInfo(item_no, item_info_no, true);
            data.mCount = item_cnt;
            first_clear_item_list.Add(data);
        }
        MetaData.mMissionFieldClearReward.mItemList = first_clear_item_list;

        //현재 용사경험치
        int after_gold = (int)first_clear_item["current_gold"];
        int current_star = (int)first_clear_item["current_star"];
        int after_ap = (int)first_clear_item["current_ap"];
        int after_max_ap = (int)first_clear_item["max_ap"];
        int after_honor = (int)first_clear_item["current_honor"];
        int hounor_item = (int)first_clear_item["honor_item_no"];
        MetaData.mMissionFieldClearReward.setDataItem(first_clear_item);


        cUserInfo mUserInfo = GlobalData.Instance.UserInfo;
        cLordInfo mLordInfo = GlobalData.Instance.LordInfo;

        // Saved before mStar is replaced by current_star below; CardChoice passes it to the popup.
        mPreStar = mUserInfo.mStar;
        //
        int getExp = user_exp - mLordInfo.Exp;
        int getGold = after_gold - mUserInfo.mGold;
        mLordInfo.Level = user_level;
        mLordInfo.Exp = user_exp;
        mUserInfo.mGold = after_gold;
        mUserInfo.mStar = current_star;
        mUserInfo.mAp = after_ap;
        mUserInfo.mApMax = after_max_ap;
        mUserInfo.AddItem(hounor_item, 10601, after_honor);

        //= Flip Card가 있는 경우 =
        CardChoice(select_card_info, ticket_no,
            (int flip_count) =>
            {
                WinBattle(rank, current_star, hunt_gold, getExp, first_perfect_clear,
                    select_card_info, flip_count);
            });
    }
    //보상 처리
    void WinBattleForReward(JsonData reward_info)
    {
        // Cleared first, so rewards from an earlier battle don't build up.
        MetaData.ClearBattleReward();
        for (int i = 0; i < reward_info.Count; i++)
        {
            JsonData data = reward_info[i];
            int wave_no = (int)data["wave_no"];
            int type = (int)data["type"];
            int info_no = (int)data["info_no"];
            int target_no = (int)data["target_no"];
            int cnt = (int)data["cnt"];
            // A clone, so filling slots 0 and 1 leaves the shared INIT_EXTRA_ADDITIVE array
            // unchanged.
            int[] extra_additive_info_no = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();

            if (data.ContainKey("extra_additive_info_no1"))
                extra_additive_info_no[0] = Util.ParseInt(data["extra_additive_info_no1"]);

            if (data.ContainKey("extra_additive_info_no2"))
                extra_additive_info_no[1] = Util.ParseInt(data["extra_additive_info_no2"]);

            // Type 1 is an item and type 2 is equipment; any other type is neither recorded nor
            // granted. An item reward records cnt as AddCount, while an equipment reward records
            // AddCount 1 and passes cnt to AddEquip.
            if (type == 1) //Item
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardItem()
                {
                    WaveNo = wave_no,
                    IsObtain = true,
                    ItemInfoNo = info_no,
                    ItemNo = target_no,
                    AddCount = cnt
                });
                int add_cnt = cnt;
                GlobalData.Instance.UserInfo.AddItemAddCount(target_no, info_no, add_cnt);
            }
            else if (type == 2) //Equip
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardEquip()
                {
                    WaveNo = wave_no,
                    IsObtain = true,
                    EquipInfoNo = info_no,
                    EquipNo = target_no,
                    ExtraAdditiveInfoNo = extra_additive_info_no,
                    AddCount = 1
                });
                GlobalData.Instance.UserInfo.AddEquip(target_no, info_no, 0, 0, 0, cnt,
                    cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS,
                    extra_additive_info_no, true);
            }
        }
    }
    //= 카드 Choice


    cCardSelectInfo[] WinBattleForCardSelect(JsonData battle_complete_data)
    {
        // Expects all three card keys in the result; each becomes one cCardSelectInfo.
        cCardSelectInfo[] select_card_info = new cCardSelectInfo[3];
        select_card_info[0] = new cCardSelectInfo(battle_complete_data["first_card_info"]);
        select_card_info[1] = new cCardSelectInfo(battle_complete_data["second_card_info"]);
        select_card_info[2] = new cCardSelectInfo(battle_complete_data["third_card_info"]);

        //카드에서 미수집 돈만 있을때 용병 넣으면안됨 방지
        if (select_card_info[0].mercenary_info_no > 0)
            GlobalData.Instance.UserInfo.AddNewHero(select_card_info[0].mercenary_no, select_card_info[0].mercenary_info_no);

        return select_card_info;
    }

    int WinBattleForTicketNo(JsonData battle_complete_data)
    {
        // Returns -1 when no ticket is given; CardChoice treats any negative ticket as "no card
        // choice".
        if (battle_complete_data.ContainKey("ticket_no"))
            return (int)battle_complete_data["ticket_no"];
        else
            return -1;
    }
    bool IsExistFriendBoss(int world_no)
    {
        return GameData.Instance.mBossBattleInfo.IsExistAppearBoss(world_no);
    }

    void CardChoice(cCardSelectInfo[] select_card_info, int ticket_no,
        CardSelectResultDelegate close_callback)
    {
        // Skips the popup when there is no ticket, or when the first card has neither a mercenary
        // nor gold. For example, ticket -1 reports 0 flips at once.
        if (ticket_no < 0 || (select_card_info[0].mercenary_info_no <= 0 && select_card_info[0].gold <= 0))
        {
            if (close_callback != null) close_callback(0);
            return;
        }
        cUIMissionCardChoice.cCardData card_data1 = cUIMissionCardChoice.cCardData.GetCardData(select_card_info[0]);
        cUIMissionCardChoice.cCardData card_data2 = cUIMissionCardChoice.cCardData.GetCardData(select_card_info[1]);
        cUIMissionCardChoice.cCardData card_data3 = cUIMissionCardChoice.cCardData.GetCardData(select_card_info[2]);
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_Card_Choice");



        GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIMissionCardChoice ui = uiObj.GetComponent<cUIMissionCardChoice>();
        // mPreStar lets the popup show the star count from before this battle.
        ui.SetData(card_data1, card_data2, card_data3, ticket_no, mPreStar);
        ui.closedCallback = delegate
        {
            close_callback(ui.GetFlipCount());
        };
    }


    void WinBattle(int rank, int myStar, int hunt_gold, int getExp, int first_perfect_clear, cCardSelectInfo[] card_info, int flip_count)
    {
        // Runs as a coroutine because the popup setup waits one frame.
        StartCoroutine(_WinBattle(rank, myStar, hunt_gold, getExp, first_perfect_clear, card_info, flip_count));
    }
    System.Collections.IEnumerator _WinBattle(int rank, int myStar, int hunt_gold, int getExp, int first_perfect_clear, cCardSelectInfo[] card_info, int flip_count)
    {
        // True when GlobalData has a current raid.
        bool isFriendRiad = GlobalData.Instance.RaidInfo.CurrentRaid != null; //일반미션
        
        //============= Prep. Effect ==============
        
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_New_New");
        GameObject uiObj = NGUITools.AddChild(UICamera.eventHandler.gameObject, prefab);
        // The popup is created inactive and activated only after the frame ends, before SetData
        // fills it.
        uiObj.SetActive(false);
        yield return new WaitForEndOfFrame();
        uiObj.SetActive(true);
        //Stage Result Btn Click
        cUIMissionSuccessPopupNew ui = uiObj.GetComponent<cUIMissionSuccessPopupNew>();
        // Elapsed battle time is cast to int, so any fractional part is dropped.
        ui.SetData((int)cBattleTimer.ElapseTime, getExp, hunt_gold, rank, first_perfect_clear, card_info, flip_count, 0, 0);
        
        ui.SetFriendRaidData(isFriendRiad);
    }
 
    /// <summary>
    /// Applies a search result. reward_data is applied first and bonus_item_reward_data second, so
    /// the bonus block's current values win. Gold, AP and honor are overwritten only when their
    /// add_* value is above 0. Star is set only from the bonus block's current_star. Then every
    /// known hero in search_mercenary_list gets its exp updated and is set Active.
    /// </summary>
    public void parseAndShowReward(JsonData data)
    {
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        int currentGold = userInfo.mGold;

        bool success = Util.ParseInt(data["success"]) == 1;

        if (data.ContainKey("reward_data"))
        {
            JsonData reward = data["reward_data"];
            if (reward.ContainKey("receive_target_info_list"))
            {
                var receive_target_info_list = reward["receive_target_info_list"];
                int cnt = receive_target_info_list.Count;
                for (int i = 0; i < cnt; i++)
                {
                    int target_type = Util.ParseInt(receive_target_info_list[i]["target_type"]);
                    int target_info_no = Util.ParseInt(receive_target_info_list[i]["target_info_no"]);
                    int target_cnt = Util.ParseInt(receive_target_info_list[i]["target_cnt"]);
                }
            }

            if (reward.ContainKey("add_gold"))
            {
                int add_gold = Util.ParseInt(reward["add_gold"]);
                if (add_gold > 0)
                {
                    // Keeps the latest server gold; it is passed on to showReward.
                    currentGold = Util.ParseInt(reward["current_gold"]);
                    userInfo.mGold = currentGold;
                }
            }
            if (reward.ContainKey("add_star"))
            {
                int add_star = Util.ParseInt(reward["add_star"]);
            }

            if (reward.ContainKey("add_ap"))
            {
                int add_ap = Util.ParseInt(reward["add_ap"]);
                if (add_ap > 0)
                {
                    userInfo.mAp = Util.ParseInt(reward["current_ap"]);
                }
            }

            if (reward.ContainKey("add_honor"))
            {
                int add_honor = Util.ParseInt(reward["add_honor"]);
                if (add_honor > 0)
                {
                    int current_honor = Util.ParseInt(reward["current_honor"]);
                    int honor_item_no = Util.ParseInt(reward["honor_item_no"]);

                    // Passes the absolute current honor as the count, as the battle handlers do.
                    userInfo.AddItem(honor_item_no, 10601, current_honor);
                }
            }

            if (reward.ContainKey("search_bonus_item_info_no"))
            {
                int search_bonus_item_info_no = Util.ParseInt(reward["search_bonus_item_info_no"]);
                if (search_bonus_item_info_no != 0)
                {
                    int search_bonus_item_cnt = Util.ParseInt(reward["search_bonus_item_cnt"]);
                }
            }
        }

        //회복의 단비
        if (data.ContainKey("bonus_item_reward_data"))
        {
            JsonData bonus_reward = data["bonus_item_reward_data"];
            if (bonus_reward.ContainKey("receive_target_info_list"))
            {
                var receive_target_info_list = bonus_reward["receive_target_info_list"];
                int cnt = receive_target_info_list.Count;
                for (int i = 0; i < cnt; i++)
                {
                    int target_type = Util.ParseInt(receive_target_info_list[i]["target_type"]);
                    int target_info_no = Util.ParseInt(receive_target_info_list[i]["target_info_no"]);
                    int target_cnt = Util.ParseInt(receive_target_info_list[i]["target_cnt"]);
                }
            }

            if (bonus_reward.ContainKey("add_gold"))
            {
                int add_gold = Util.ParseInt(bonus_reward["add_gold"]);
                if (add_gold > 0)
                {
                    currentGold = Util.ParseInt(bonus_reward["current_gold"]);
                    userInfo.mGold = currentGold;
                }
            }

            if (bonus_reward.ContainKey("add_star"))
            {
                int add_star = Util.ParseInt(bonus_reward["add_star"]);
            }

            if (bonus_reward.ContainKey("current_star"))
            {
                // Overwritten whenever current_star is present, with no add_star check.
                userInfo.mStar = Util.ParseInt(bonus_reward["current_star"]);
            }

            if (bonus_reward.ContainKey("add_ap"))
            {
                int add_ap = Util.ParseInt(bonus_reward["add_ap"]);
                if (add_ap > 0)
                {
                    userInfo.mAp = Util.ParseInt(bonus_reward["current_ap"]);
                }
            }

            if (bonus_reward.ContainKey("add_honor"))
            {
                int add_honor = Util.ParseInt(bonus_reward["add_honor"]);
                if (add_honor > 0)
                {
                    int current_honor = Util.ParseInt(bonus_reward["current_honor"]);
                    int honor_item_no = Util.ParseInt(bonus_reward["honor_item_no"]);

                    userInfo.AddItem(honor_item_no, 10601, current_honor);
                }
            }

            if (bonus_reward.ContainKey("search_bonus_item_info_no"))
            {
                int search_bonus_item_info_no = Util.ParseInt(bonus_reward["search_bonus_item_info_no"]);
                if (search_bonus_item_info_no != 0)
                {
                    int search_bonus_item_cnt = Util.ParseInt(bonus_reward["search_bonus_item_cnt"]);
                }
            }
        }

        int getExp = 0;

        // Read without a ContainKey check, so the data must contain this list.
        JsonData search_mercenary_list = data["search_mercenary_list"];
        
        int search_list_cnt = search_mercenary_list.Count;

        List<cHeroInfo> searchList = new List<cHeroInfo>();

        for (int i = 0; i < search_list_cnt; i++)
        {
            int mercenary_no = Util.ParseInt(search_mercenary_list[i]["mercenary_no"]);
            int mercenary_level = Util.ParseInt(search_mercenary_list[i]["mercenary_level"]);
            int mercenary_exp = Util.ParseInt(search_mercenary_list[i]["mercenary_exp"]);


            // Heroes the user doesn't own are skipped, so they add no exp and are not listed.
            cHeroInfo hero = userInfo.GetHero(mercenary_no);
            if (hero != null)
            {
                // Adds only gains. A hero at 100 exp reported at 250 adds 150, while one reported
                // below its current exp adds 0.
                getExp += Mathf.Max(0, mercenary_exp - hero.LevelInfo.Exp);
                hero.LevelInfo.Exp = mercenary_exp;
                hero.hero_status = cHeroInfo.EHeroStatus.Active;
                searchList.Add(hero);
            }
        }

        showReward(searchList, currentGold, getExp,data);
    }

    public void showReward(List<cHeroInfo> list, int gold, int exp, JsonData data)
    {
        GameObject m_PopupPrefab = LocalDefine.GetPopupPrefab("Popup_Explore_Result_New3");
        
        // Created with a null parent, not under a UICamera handler like the other popups.
        GameObject uiObj = NGUITools.AddChild(null, m_PopupPrefab);
        cExploreResult_New ui = uiObj.GetComponent<cExploreResult_New>();
        // The popup receives the summed exp and the raw result data; the hero list and gold are
        // not passed to it.
        ui.setData(null, 1, exp, data);
    }


    public void ShowLastAttackRewardPopup()
    {
        // Builds a reward of type 1, info no 50016 and count 20; IsRewardExist on it decides
        // whether anything is shown.
        cLastAttackRewardInfo info = new cLastAttackRewardInfo();
        info.mRewardType = 1;
        info.mRewardInfoNo = 50016;
        info.mRewardCnt = 20;

        var rewardInfo = info;
        if (rewardInfo == null || !rewardInfo.IsRewardExist)
            return;

        var item_data = GameData.Instance.mItems.Get(rewardInfo.mRewardInfoNo);

        // Writes the JSON {"reward_list":{"reward_type":1,"info_no":50016,"cnt":20}}. It is then
        // parsed back through Result so rewardSimple gets JsonData.
        JsonWriter writer = new JsonWriter();
        writer.WriteObjectStart();
        writer.WritePropertyName("reward_list");
        writer.WriteObjectStart();
        writer.WritePropertyName("reward_type"); writer.Write(rewardInfo.mRewardType);
        writer.WritePropertyName("info_no"); writer.Write(rewardInfo.mRewardInfoNo);
        writer.WritePropertyName("cnt"); writer.Write(rewardInfo.mRewardCnt);
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();
        
        Result r = new Result(string.Empty, writer.ToString(), 0);
        JsonData data = r.output;

     
        // Puts the item's name from GameData.mItems in place of the <>REWARD_NAME<> token of the
        // description string.
        string reward_desc_format = DataString.Get("UI_LABEL_SINGLE_SIMPLE_REWARD_DESC", "<>REWARD_NAME<>", item_data.name);
        GlobalData.Instance.rewardSimple(
            DataString.Get("UI_LABEL_LAST_ATTACK_REWARD_TITLE"), reward_desc_format, data, null);

        // Clears the raid's pending last-attack reward once the popup has been requested.
        GlobalData.Instance.RaidInfo.LastAttackRewardInfo = null;
    }

    /// <summary>
    /// Resets the first-clear reward store, then feeds a fixed daily battle-complete response
    /// through WinBattleDaily. The stage is registered first, so the result applies to a known
    /// stage.
    /// </summary>
    void Procs()
    {
       

        MetaData.mMissionFieldClearReward.init();



        // Its single first-clear item has is_open 1, so WinBattleDaily adds no item count for it.
        string text = "{\"status\":200,\"cmd\":3063,\"data\":"
  + "{\"type\":1,\"reward_info\":[{\"wave_no\":0,\"type\":1,\"info_no\":10300,\"target_no\":10089,\"cnt\":3000},{\"wave_no\":2,\"type\":1,\"info_no\":10300,\"target_no\":10089,\"cnt\":3000}],"
  + "\"hero_level\":13,\"hero_exp\":29747,\"hunt_gold\":220,\"clear_rank\":3,"
  + "\"first_clear_item\":{\"receive_item_info_list\":[{\"item_info_no\":10300,\"item_cnt\":8000,\"is_open\":1}],"
  + "\"add_gold\":8000,\"current_gold\":1169894,\"add_star\":0,\"current_star\":7619,\"add_ap\":0,\"current_ap\":35,\"max_ap\":35,\"add_honor\":0,\"current_honor\":900000,\"honor_item_no\":6062,\"search_bonus_item_info_no\":0,\"search_bonus_item_cnt\":0}"
+ "}}";

        Result r = new Result(string.Empty, text, 0);
        // Only the "data" object is passed on; status and cmd are not read.
        JsonData data = r.output["data"];
        GlobalStageSetting.Instance().SetStage(GameData.Instance.mStages.GetStage(30501));
        WinBattleDaily(data);
    }


}
