/*
 * Shows one target land before an attack and starts that attack, in four modes: browsing a nearby
 * search list, a single result from an all-area search, a hot land, or a reclaim. SetData,
 * SetHotLandData or SetReclaimData pick the mode and call BuildUI, which switches panels and fills
 * them from state held on the cNewLandManager and GlobalData singletons. FixedUpdate polls a
 * shared countdown and clears every popup when it reaches zero. The occupy button runs OnOccupy,
 * CheckUseCostOccupy, ShowSelectMyLandPopup, SendOccupy and StartOccupy, while a reclaim runs
 * OnOccupy then StartReclaim. Both paths end in CreateSimulateData and RequestBattleInfo, and
 * m_bStartBattle blocks a second start and blocks closing the popup while a battle start is
 * pending.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 점령하기.의 UI
/// 근처 지명에 등장하는 땅에대한 정보와 땅 목록
/// </summary>
public class cUIOccupyTargetInfo : PopupBase
{
    /// <summary>
    /// Each value selects one panel in BuildUI and one branch in SendOccupy and RequestBattleInfo.
    /// The stored values are also what SetData compares against to decide the countdown length.
    /// </summary>
    public enum emOccupyType
    {
        LOCAL_SEARCH_LAND = 0,
        ALL_SEARCH_LAND   = 1,
        HOT_LAND          = 2,
        RECLAIM_LAND      = 3,
    }

    //--------------------------------------------------------------------------------

    /// <summary>
    /// TOP에 뜨는 재화들
    /// </summary>
    public GameObject TopAddInfo;

    /// <summary>
    /// 땅주인의 캐릭터 사진
    /// </summary>
    public UITexture UserPic;

    /// <summary>
    /// 땅주인의 레벨
    /// </summary>
    public UILabel UserLevel;

    /// <summary>
    /// 땅주인의 닉네임
    /// </summary>
    public UILabel UserName;

    /// <summary>
    /// 땅주인의 길드이름
    /// </summary>
    public UILabel UserGuildName;

    /// <summary>
    /// Guild symbol of the owner shown beside UserGuildName; it is hidden when the owner's guild
    /// icon number is not above zero.
    /// </summary>
    public UITexture UserGuildIcon;

    /// <summary>
    /// 땅의 사진
    /// </summary>
    public UISprite LandIcon;

    /// <summary>
    /// 땅의 등급
    /// </summary>
    public UILabel LandGradeText;

    /// <summary>
    /// 땅의 이름
    /// </summary>
    public UILabel LandName;

    /// <summary>
    /// 땅이 생산하는 자원.
    /// </summary>
    public cUILandResource LandResource;

    /// <summary>
    /// 땅의 버프 목록
    /// </summary>
    public cUILandBuffInfo[] Buff;

    /// <summary>
    /// 땅에 배치된 엘븐 정보
    /// </summary>
    public cUILandHeroInfo[] Heros;

    /// <summary>
    /// 땅에 배치된 용병 정보
    /// </summary>
    public cUILandHeroInfo Mercenary;
    
    /// <summary>
    /// 땅에 배치된 병사가 있으면 활성화
    /// </summary>
    public GameObject HaveSoldier;

    /// <summary>
    /// 남은 시간
    /// </summary>
    public UILabel RemainTime;

    /// <summary>
    /// 최대 탐색가능한 땅
    /// </summary>
    public UILabel MaxSearchText;

    /// <summary>
    /// 최대 탐색 가능 숫자
    /// </summary>
    public UILabel MaxSearchCnt;

    /// <summary>
    /// 현재 조회된 땅
    /// </summary>
    public UILabel CurrentCnt;

    /// <summary>
    /// 핫스팟OBJECT
    /// </summary>
    public GameObject HotAreaObject;

    /// <summary>
    /// 모든지역OBJECT
    /// </summary>
    public GameObject AllAreaObject;
    
    /// <summary>
    /// 근처지역OBJECT
    /// </summary>
    public GameObject NearAreaObject;

    /// <summary>
    /// 핵심보상OBJECT
    /// </summary>
    public GameObject ReclaimObject;

    /// <summary>
    /// 핵심보상ICON
    /// </summary>
    public UISprite KeyRewardIcon;

    /// <summary>
    /// 핵심보상 설명
    /// </summary>
    public UILabel KeyRewardDesc;

    /// <summary>
    /// 출발 비용. 제련석
    /// </summary>
    public UILabel StartCostGoldLabel;

    /// <summary>
    /// 출발 비용. 털
    /// </summary>
    public UILabel StartCostLabel;

    /// <summary>
    /// 다른땅 찾기 비용
    /// </summary>
    public UILabel FindAnotherLabel;

    /// <summary>
    /// 아이템 선택 스프라이트
    /// </summary>
    public GameObject[] ItemSelect;

    /// <summary>
    /// 준비중
    /// </summary>
    public UILabel ReadyLabel;

    /// <summary>
    /// 땅목록보기 OBJECT
    /// </summary>
    public GameObject ShowLandListObject;

    /// <summary>
    /// 땅목록보기 sprite
    /// </summary>
    public GameObject ShowLandListSprite;

    /// <summary>
    /// 방패 ICON
    /// </summary>
    public GameObject ShieldObject;

    /// <summary>
    /// 보호중
    /// </summary>
    public GameObject ProtectObject;

    /// <summary>
    /// Remaining protection time of the current nearby land, refreshed every fixed step by
    /// UpdateProtectTime while ProtectObject is active.
    /// </summary>
    public UILabel ProtectTime;

    /// <summary>
    /// Search radius text, written only in LOCAL_SEARCH_LAND mode when SetData receives a nonzero
    /// range.
    /// </summary>
    public UILabel SearchKm;

    /// <summary>
    /// Shows land_reclaim_need_ap with a leading minus sign; only the HOT_LAND branch of BuildUI
    /// writes it.
    /// </summary>
    public UILabel ReclaimCost;

    /// <summary>
    /// Three markers for the three search entries before the current one, filled by SetLandIconMark
    /// with wraparound.
    /// </summary>
    public cUILandIconMark[] LandIconMark;

    /// <summary>
    /// Time since the target's last connection; hidden in reclaim mode.
    /// </summary>
    public UILabel LastConnectTime;

    private Popup m_NoticePopup = null;

    /// <summary>
    /// Position in the search land list of the nearby land on screen. BuildUI resets it to 0 only
    /// in LOCAL_SEARCH_LAND mode, and OnNextLand and OnPrevLand move it. Other modes leave it at
    /// its starting 0, which CheckUseCostOccupy still uses to look up the land.
    /// </summary>
    private int m_currentIndex = 0;
    /// <summary>
    /// Set to true only after the player confirms paying with stars. CheckUseCostOccupy resets it
    /// to false, and QueryOccupyBattleStart and QueryReclaimStart receive it.
    /// </summary>
    private bool m_bUseStar = false;
    /// <summary>
    /// Whether the land list panel is slid out; OnShowLandList flips it on each press.
    /// </summary>
    private bool m_bShowLandList = false;
    /// <summary>
    /// Set by CreateSimulateData. While true, OnOccupy and doBack return at once, so the popup
    /// cannot start a second battle or close itself. RequestBattleInfo clears it on network
    /// failure, and the occupy branch also clears it on every result.
    /// </summary>
    private bool m_bStartBattle = false;


    /// <summary>
    /// Current mode, written only by SetData. FixedUpdate, BuildUI, the fill methods and the send
    /// paths all branch on it.
    /// </summary>
    private emOccupyType m_emOccupyType = emOccupyType.LOCAL_SEARCH_LAND;


    /// <summary>
    /// Hot land star cost, stage sequence and land type, all copied in by SetHotLandData. They are
    /// read later by BuildUI, CheckUseCostOccupy, StartOccupy and the hot land server calls.
    /// </summary>
    private int m_hotLandCost = 0;
    private int m_hotLandType = 0;
    private int m_land_hot_stage_seq = 0;

    /// <summary>
    /// Holds at most one entry: the search land info captured just before a nearby reserve request.
    /// RequestBattleInfo writes it back to SearchInfo.m_landInfo if the occupy battle start fails
    /// on the network.
    /// </summary>
    private List<cNewLandInfo> mPrevLandInfo = new List<cNewLandInfo>();

    public override void Start()
    {
        base.Start();
    }


    /// <summary>
    /// Entry point for reclaim mode. The reclaim panel is filled from manager state
    /// (ReclaimLandInfo and ReClaimDetailInfo), not from a parameter, so the info must be handed to
    /// the manager before SetData builds the UI.
    /// </summary>
    public void SetReclaimData(tNewLandReclaimLandInfo reclaimInfo)
    {
        cNewLandManager.Instance.SetCurrentReclaimLandInfo(reclaimInfo);
        SetData(emOccupyType.RECLAIM_LAND);
    }

    /// <summary>
    /// Entry point for hot land mode. The cost, stage sequence and type must be stored before
    /// SetData, because BuildUI reads m_hotLandCost and SetOccupyLandInfo reads m_hotLandType while
    /// building. The mode comes from the caller and is not forced to HOT_LAND.
    /// </summary>
    public void SetHotLandData(emOccupyType emType, int cost, int land_hot_stage_seq, int hotLandType)
    {
        m_hotLandCost = cost;
        m_land_hot_stage_seq = land_hot_stage_seq;
        m_hotLandType = hotLandType;
        SetData(emType);
    }

    /// <summary>
    /// Records the mode, resets the shared countdown for the nearby and hot land modes, then
    /// rebuilds the whole UI. nSearchRange only matters for LOCAL_SEARCH_LAND.
    /// </summary>
    public void SetData(emOccupyType emType, int nSearchRange = 0)
    {
        m_emOccupyType = emType;
        if (m_emOccupyType == emOccupyType.LOCAL_SEARCH_LAND)
        {
            if ( nSearchRange != 0 )
            {
                // The range is scaled by 0.01 and printed with at most two decimals. For example,
                // 150 becomes "1.5km" and 1234 becomes "12.34km".
                SearchKm.text = (nSearchRange*0.01f).ToString("0.##") + "km";
            }
            
            // Nearby mode restarts the countdown at 120 seconds and hot land mode at 60.
            // All-search and reclaim modes leave it as it is. UpdateSelectRemainTime reads
            // DataInfo.priority_remain_time_sec each step and closes every popup once it reaches
            // zero.
            cNewLandManager.Instance.DataInfo.SetPriorityLeftSeconds(120);
        }
        else if (m_emOccupyType == emOccupyType.HOT_LAND)
        {
            cNewLandManager.Instance.DataInfo.SetPriorityLeftSeconds(60);
        }
        BuildUI();
    }

    /// <summary>
    /// Rebuilds the popup for m_emOccupyType. First it chooses which of the four area objects is
    /// visible and fills the land details. Then it decides which cost label to show: the star or
    /// start cost label's parent, or the gold label's parent.
    /// </summary>
    private void BuildUI()
    {
        // All buff highlights start off on every build, even if NewLandShopInfo.Type already holds
        // a selection.
        for (int i = 0; i < ItemSelect.Length; ++i)
        {
            ItemSelect[i].SetActive(false);
        }


        // Fills the top currency bar, passing HONOR and AP.
        Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

        if (m_emOccupyType == emOccupyType.LOCAL_SEARCH_LAND)
        {
            StartCostLabel.text = NewLandDefine.OCCUPY_STAR_COST.ToString();
            NearAreaObject.SetActive(true);
            AllAreaObject.SetActive(false);
            HotAreaObject.SetActive(false);
            ReclaimObject.SetActive(false);

            // The list size is shown as the denominator, so with 4 results the counter reads "1/4"
            // after the reset below.
            MaxSearchCnt.text = "/" + cNewLandManager.Instance.SearchInfo.GetLandList().Count;
            MaxSearchText.text = string.Format(DataString.Get("UI_TEXT_EMPTY_SEARCH_LAND_MAX_COUNT"), cNewLandManager.Instance.SearchInfo.GetLandList().Count);
            // Each rebuild in nearby mode starts from the first search result before
            // SetOccupyNearLandInfo draws it.
            m_currentIndex = 0;
            SetOccupyNearLandInfo();
        }
        else if (m_emOccupyType == emOccupyType.ALL_SEARCH_LAND)
        {
            // The all-search result uses the fixed star cost and draws list entry 0 through
            // SetOccupyLandInfo. Which cost label stays visible is decided by the shared block
            // further down.
            StartCostLabel.text = NewLandDefine.OCCUPY_STAR_COST.ToString();
            NearAreaObject.SetActive(false);
            AllAreaObject.SetActive(true);
            HotAreaObject.SetActive(false);
            ReclaimObject.SetActive(false);
            SetOccupyLandInfo();
        }
        else if (m_emOccupyType == emOccupyType.HOT_LAND)
        {
            // The hot land price from SetHotLandData replaces the fixed star cost.
            StartCostLabel.text = m_hotLandCost.ToString();
            NearAreaObject.SetActive(false);
            AllAreaObject.SetActive(false);
            HotAreaObject.SetActive(true);
            ReclaimObject.SetActive(false);
            ReclaimCost.text = "-" + cNewLandManager.Instance.DataInfo.land_reclaim_need_ap;
            SetOccupyLandInfo();

            // Hot land always shows the star or start cost and never the gold cost. It skips the
            // remaining-count block below, so these settings stand.
            StartCostLabel.transform.parent.gameObject.SetActive(true);
            StartCostGoldLabel.transform.parent.gameObject.SetActive(false);

            // Unlike the other search modes, no remaining/max counter is appended here.
            ReadyLabel.text = DataString.Get("UI_LABEL_OCCUPY_READY");
        }
        else
        {
            // Reclaim hides both cost labels. The reclaim block at the end re-shows the start cost
            // only when a paid reclaim cost exists.
            NearAreaObject.SetActive(false);
            AllAreaObject.SetActive(false);
            HotAreaObject.SetActive(false);
            ReclaimObject.SetActive(true);
            ReadyLabel.text = DataString.Get("UI_TEXT_PLUNDER_RECLAIM");
            StartCostLabel.transform.parent.gameObject.SetActive(false);
            StartCostGoldLabel.transform.parent.gameObject.SetActive(false);
            SetReclaimLandInfo();
        }

        // For nearby and all-search modes, the number of remaining free occupations picks the cost
        // shown. A nonzero count shows the gold cost, and zero shows the star cost, matching the
        // star branch in CheckUseCostOccupy.
        if (m_emOccupyType != emOccupyType.HOT_LAND && m_emOccupyType != emOccupyType.RECLAIM_LAND)
        {
            if (cNewLandManager.Instance.DataInfo.remain_Occupy_Count != 0)
            {
                StartCostLabel.transform.parent.gameObject.SetActive(false);
                StartCostGoldLabel.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                StartCostLabel.transform.parent.gameObject.SetActive(true);
                StartCostGoldLabel.transform.parent.gameObject.SetActive(false);
            }

            // For example, with 2 occupations remaining out of a maximum of 5, the label reads the
            // UI_LABEL_OCCUPY_READY text followed by " 2/5".
            ReadyLabel.text = DataString.Get("UI_LABEL_OCCUPY_READY") + " "
                            + cNewLandManager.Instance.DataInfo.remain_Occupy_Count + "/"
                            + cNewLandManager.Instance.DataInfo.land_occupy_max_cnt;

            // Gold price of OnAnotherFind, which OnAnotherFind checks against the player's gold
            // before searching.
            FindAnotherLabel.text = cNewLandManager.Instance.DataInfo.search_cost_for_occupy_by_gold.ToString();
        }

        if (m_emOccupyType == emOccupyType.RECLAIM_LAND)
        {
            // A nonzero paid_reclaim_cost means the reclaim is charged, so its price is shown. At
            // zero the label stays hidden from the branch above, and OnOccupy starts the reclaim
            // without asking.
            int reclaimCost = cNewLandManager.Instance.NewLandMyInfo.paid_reclaim_cost;
            if (reclaimCost != 0)
            {
                StartCostLabel.text = reclaimCost.ToString();
                StartCostLabel.transform.parent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs on every fixed step. It drives the countdown label and the auto close, the protection
    /// timer, and, in reclaim mode, the reclaim cost label.
    /// </summary>
    void FixedUpdate()
    {
        UpdateSelectRemainTime();
        UpdateProtectTime();

        if ( m_emOccupyType == emOccupyType.RECLAIM_LAND )
        {
            // The cost label is rewritten only when CheckResetReclaimInfo returns true. It then
            // shows the new paid cost, or is hidden when that cost drops to zero.
            if (cNewLandManager.Instance.NewLandMyInfo.CheckResetReclaimInfo())
            {

                int reclaimCost = cNewLandManager.Instance.NewLandMyInfo.paid_reclaim_cost;
                if (reclaimCost != 0)
                {
                    StartCostLabel.text = reclaimCost.ToString();
                    StartCostLabel.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    StartCostLabel.transform.parent.gameObject.SetActive(false);
                }
            }
        }
        
    }

    /// <summary>
    /// Shows the shared countdown as minutes and seconds. At zero or below it calls doBack on every
    /// step, which does nothing once the popup is closed or a battle start has begun.
    /// </summary>
    private void UpdateSelectRemainTime()
    {
        int remain_sec = cNewLandManager.Instance.DataInfo.priority_remain_time_sec;
        RemainTime.text = UIUtil.GetTimeStringMMSS(remain_sec);

        if (remain_sec <= 0)
        {
            doBack();
        }
    }

    /// <summary>
    /// Only does work while ProtectObject is active, which SetOccupyNearLandInfo enables only for a
    /// protected nearby land. It maps m_currentIndex to a land sequence and shows that land's
    /// remainProtectSec.
    /// </summary>
    private void UpdateProtectTime()
    {
        if (ProtectObject.activeSelf == false)
        {
            return;
        }

        cNewLandInfo newInfo = cNewLandManager.Instance.SearchInfo.m_landInfo;
        int land_seq = newInfo.GetIndexToLandSeq(m_currentIndex);
        tNewLandInfo landInfo = newInfo.GetLand(land_seq);
        ProtectTime.text = Util.GetRemainTimeByColon(landInfo.remainProtectSec);
    }

    /// <summary>
    /// Fills the panel for all-search and hot land modes. Both read list entry 0 and target info 0
    /// rather than the browsed index, because these modes present a single target.
    /// </summary>
    private void SetOccupyLandInfo()
    {
        cNewLandInfo newInfo = cNewLandManager.Instance.SearchInfo.m_landInfo;
        tNewLandInfo landInfo = cNewLandManager.Instance.SearchInfo.GetLandList()[0];
        cNewLandTargetBaseInfo baseInfo = cNewLandManager.Instance.SearchInfo.GetTargetUserInfo(0);

        LastConnectTime.text = Util.GetRemainTime(baseInfo.last_connect) + " " + DataString.Get("UI_TEXT_PRE_CONNECT");

        int land_type = landInfo.land_type;
        // For hot land, m_hotLandType replaces the listed land type. That type drives the grade
        // label, the temporary hero lookup and the gold cost shown below.
        if (m_emOccupyType == emOccupyType.HOT_LAND)
        {
            land_type = m_hotLandType;
        }

        UserLevel.text = "Lv" + baseInfo.target_user_level;
        UserName.text = baseInfo.target_user_nickname;
        // A guild icon number above zero counts as being in a guild. Otherwise the icon is hidden,
        // its texture cleared, and the UI_GUILD_NOT_JOIN string is shown as the guild name.
        if (baseInfo.target_guild_icon > 0)
        {
            UserGuildIcon.gameObject.SetActive(true);
            UserGuildIcon.mainTexture = Util.getGuildSymbolTex(baseInfo.target_guild_icon);
            UserGuildName.text = baseInfo.target_guild_name;
        }
        else
        {
            UserGuildIcon.gameObject.SetActive(false);
            UserGuildIcon.mainTexture = null;
            UserGuildName.text = DataString.Get("UI_GUILD_NOT_JOIN");
        }


        if (m_emOccupyType == emOccupyType.HOT_LAND)
        {
            // Hot land icon and name come from HotLandListInfo, looked up by entry 0's land_seq,
            // instead of from the search entry itself.
            cHotLandInfo hotLandInfo = cNewLandManager.Instance.HotLandListInfo.GetHotLandInfo(landInfo.land_seq);
            cNewLandManager.Instance.SetLandImageSprite(LandIcon, hotLandInfo.land_icon);
            NewLandDefine.SetLandGradeLabel(LandGradeText, land_type);
            LandName.text = hotLandInfo.land_name;
        }
        else
        {
            cNewLandManager.Instance.SetLandImageSprite(LandIcon, landInfo.land_icon);
            NewLandDefine.SetLandGradeLabel(LandGradeText, land_type);
            LandName.text = landInfo.land_name;
        }

        // A land whose resource type is none hides the resource panel. Otherwise the panel shows
        // the land's resource data as a per-minute rate.
        if (landInfo.GetLandType() == NewLandDefine.LandResourceType.none)
        {
            LandResource.gameObject.SetActive(false);
        }
        else
        {
            LandResource.gameObject.SetActive(true);
            LandResource.SetData(landInfo.GetResourceData(), cUILandResource.EType.PerMin);
        }

        // Buff slots are fixed by position: 0 is attack, 1 is defence and 2 is HP. The array
        // therefore needs at least three elements.
        Buff[0].SetData(cUILandBuffInfo.EType.Attack, landInfo.attack_plus_level);
        Buff[1].SetData(cUILandBuffInfo.EType.Defence, landInfo.defense_plus_level);
        Buff[2].SetData(cUILandBuffInfo.EType.HP, landInfo.hp_plus_level);

        List<tNewLandPostingHeroInfo> heroList = null;

        // Nearby mode looks up posted heroes by the land's land_seq. The other modes use key 0,
        // the same key used for the target info above.
        if (m_emOccupyType == emOccupyType.LOCAL_SEARCH_LAND)
        {
            heroList = cNewLandManager.Instance.GetLandPostHeroWithTempHero(newInfo.GetPostingHeroList(landInfo.land_seq), land_type);
        }
        else
        {
            heroList = cNewLandManager.Instance.GetLandPostHeroWithTempHero(newInfo.GetPostingHeroList(0), land_type);
        }
        
        // Each hero's slot_no is used directly as an index into Heros, so it must lie inside that
        // array. The leader's face, with its costume, also becomes the owner picture. If no hero
        // is the leader, UserPic keeps whatever texture it had before.
        for (int i = 0; i < heroList.Count; i++)
        {
            int slotNo = heroList[i].slot_no;
            Heros[slotNo].SetHeroByPlunderEnemy(heroList[i].hero_info_no, heroList[i].hero_level, heroList[i].hero_strengthen, heroList[i].is_leader == 1, false, heroList[i].costume_info_no);

            if (heroList[i].is_leader == 1)
            {
                UserPic.mainTexture = Util.getFaceTex(heroList[i].hero_info_no, heroList[i].costume_info_no);
            }
        }

        Mercenary.gameObject.SetActive(false);

        // Here a non-empty hire list is enough to show HaveSoldier. Unlike SetOccupyNearLandInfo,
        // this method does not look at the first entry's hero_info.
        List<tNewLandHireSoldierInfo> hireSoldierinfoList = newInfo.GetHireSoldierList(landInfo.land_seq);
        if (hireSoldierinfoList == null || hireSoldierinfoList.Count == 0)
        {
            HaveSoldier.SetActive(false);
        }
        else
        {
            HaveSoldier.SetActive(true);
        }

        // A reward_info_no with no table entry hides the key reward icon and description.
        DataFormLandBonusRewardInfo rewardInfo = GameData.Instance.mLandBonusRewardInfo.Get(landInfo.reward_info_no);
        if (rewardInfo == null)
        {
            KeyRewardIcon.gameObject.SetActive(false);
            KeyRewardDesc.gameObject.SetActive(false);
        }
        else
        {
            KeyRewardIcon.spriteName = rewardInfo.reward_icon;
            KeyRewardDesc.text = rewardInfo.reward_desc;
        }

        // The gold cost text is written only if the gold label's own object is active when this
        // runs. This happens before BuildUI decides the visibility of the label's parent.
        if (StartCostGoldLabel.gameObject.activeSelf == true)
        {
            StartCostGoldLabel.text = cNewLandManager.Instance.DataInfo.GetLandOccupyCostByGold(land_type).ToString();
        }

        // Protection is never shown in these modes, so UpdateProtectTime returns early.
        ShieldObject.SetActive(false);
        ProtectObject.SetActive(false);
    }

    /// <summary>
    /// Fills the panel for reclaim mode from the manager's reclaim land info and reclaim detail.
    /// The user fields show the detail's attacker_* values, and neither buffs nor soldiers are
    /// shown.
    /// </summary>
    private void SetReclaimLandInfo()
    {
        tNewLandReclaimLandInfo landInfo = cNewLandManager.Instance.ReclaimLandInfo;
        tNewLandReClaimDetailInfo baseInfo = cNewLandManager.Instance.ReClaimDetailInfo;

        int land_type = landInfo.land_type;

        // Reclaim detail has no last-connect value, so the label is hidden instead of being left
        // with stale text.
        LastConnectTime.gameObject.SetActive(false);

        UserLevel.text = "Lv" + baseInfo.attacker_level;
        UserName.text = baseInfo.attacker_user_nickname;
        if (baseInfo.attacker_guild_icon > 0)
        {
            UserGuildIcon.gameObject.SetActive(true);
            UserGuildIcon.mainTexture = Util.getGuildSymbolTex(baseInfo.attacker_guild_icon);
            UserGuildName.text = baseInfo.attacker_guild_name;
        }
        else
        {
            UserGuildIcon.gameObject.SetActive(false);
            UserGuildIcon.mainTexture = null;
            UserGuildName.text = DataString.Get("UI_GUILD_NOT_JOIN");
        }

        cNewLandManager.Instance.SetLandImageSprite(LandIcon, landInfo.land_icon);
        NewLandDefine.SetLandGradeLabel(LandGradeText, land_type);
        LandName.text = landInfo.land_name;

        if (landInfo.GetLandType() == NewLandDefine.LandResourceType.none)
        {
            LandResource.gameObject.SetActive(false);
        }
        else
        {
            LandResource.gameObject.SetActive(true);
            LandResource.SetData(landInfo.GetResourceData(), cUILandResource.EType.PerMin);
        }

        // Buffs are always shown at level 0 here, whatever the land's data holds.
        Buff[0].SetData(cUILandBuffInfo.EType.Attack, 0);
        Buff[1].SetData(cUILandBuffInfo.EType.Defence, 0);
        Buff[2].SetData(cUILandBuffInfo.EType.HP, 0);

        // Every slot is emptied first, so slots not named in hero_list do not keep heroes from an
        // earlier build.
        for (int i = 0; i < Heros.Length; ++i)
        {
            Heros[i].SetNoneHero();
        }

        List<tNewLandAttackerInfo> heroList = baseInfo.hero_list;
        for (int i = 0; i < heroList.Count; i++)
        {
            int slotNo = heroList[i].slot_no;
            // Same slot_no indexing rule as the other fill methods. Faces are drawn without a
            // costume, since these entries carry no costume number.
            Heros[slotNo].SetHeroByPlunderEnemy(heroList[i].hero_info_no, heroList[i].hero_level, heroList[i].hero_strengthen, heroList[i].is_leader == 1);

            if (heroList[i].is_leader == 1)
            {
                UserPic.mainTexture = Util.getFaceTex(heroList[i].hero_info_no);
            }
        }

        Mercenary.gameObject.SetActive(false);

        HaveSoldier.SetActive(false);
        DataFormLandBonusRewardInfo rewardInfo = GameData.Instance.mLandBonusRewardInfo.Get(landInfo.reward_info_no);
        if (rewardInfo == null)
        {
            KeyRewardIcon.gameObject.SetActive(false);
            KeyRewardDesc.gameObject.SetActive(false);
        }
        else
        {
            KeyRewardIcon.spriteName = rewardInfo.reward_icon;
            KeyRewardDesc.text = rewardInfo.reward_desc;
        }

        ShieldObject.SetActive(false);
        ProtectObject.SetActive(false);
    }

    /// <summary>
    /// Turns a relative index into a search list entry, wrapping by one list length in either
    /// direction. For example, with 5 entries, -2 becomes 3 and 6 becomes 1. It returns null if the
    /// index is still out of range after one wrap, or if it lands on m_currentIndex. With 2
    /// entries, -3 becomes -1 and gives null.
    /// </summary>
    private tNewLandInfo GetSearchInfoToIndex(int nIndex)
    {
        if (nIndex < 0)
        {
            nIndex = cNewLandManager.Instance.SearchInfo.GetLandList().Count + nIndex;
        }

        if (nIndex >= cNewLandManager.Instance.SearchInfo.GetLandList().Count)
        {
            nIndex -= cNewLandManager.Instance.SearchInfo.GetLandList().Count;
        }

        if (nIndex < 0 || 
            nIndex >= cNewLandManager.Instance.SearchInfo.GetLandList().Count ||
            nIndex == m_currentIndex )
        {
            return null;
        }

        cNewLandInfo newInfo = cNewLandManager.Instance.SearchInfo.m_landInfo;
        int land_seq = newInfo.GetIndexToLandSeq(nIndex);
        return newInfo.GetLand(land_seq);
    }

    /// <summary>
    /// Fills the three markers with the entries 3, 2 and 1 places before the current land, wrapping
    /// around. With 5 entries and current index 1, they show entries 3, 4 and 0. The reference
    /// checks keep one land from showing twice in short lists. With 2 entries and current index 1,
    /// marker 0 shows entry 0, marker 1 hits the current land and is hidden, and marker 2 would
    /// repeat entry 0, so it is hidden too.
    /// </summary>
    private void SetLandIconMark()
    {
        tNewLandInfo landInfo = GetSearchInfoToIndex(m_currentIndex - 3);
        if (landInfo != null)
        {
            LandIconMark[0].SetData(0, landInfo.land_name, landInfo.land_type, true, landInfo.userInfo.target_user_nickname);
        }
        else
        {
            LandIconMark[0].gameObject.SetActive(false);
        }

        tNewLandInfo landInfo2 = GetSearchInfoToIndex(m_currentIndex - 2);
        if (landInfo2 != null && landInfo2 != landInfo)
        {
            LandIconMark[1].SetData(1, landInfo2.land_name, landInfo2.land_type, true, landInfo2.userInfo.target_user_nickname);
        }
        else
        {
            LandIconMark[1].gameObject.SetActive(false);
        }

        tNewLandInfo landInfo3 = GetSearchInfoToIndex(m_currentIndex - 1);
        if (landInfo3 != null && landInfo3 != landInfo && landInfo3 != landInfo2)
        {
            LandIconMark[2].SetData(2, landInfo3.land_name, landInfo3.land_type, true, landInfo3.userInfo.target_user_nickname);
        }
        else
        {
            LandIconMark[2].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws the browsed nearby land at m_currentIndex. It first wraps the index: past the end goes
    /// to 0, and below zero goes to the last entry. For example, with 3 entries, 3 becomes 0 and -1
    /// becomes 2.
    /// </summary>
    private void SetOccupyNearLandInfo()
    {
        if (cNewLandManager.Instance.SearchInfo.GetLandList().Count <= m_currentIndex)
        {
            m_currentIndex = 0;
        }

        if (m_currentIndex < 0)
        {
            m_currentIndex = cNewLandManager.Instance.SearchInfo.GetLandList().Count - 1;
        }

        SetLandIconMark();

        // The on-screen counter is 1-based, so index 0 reads "1" against the "/count" from
        // BuildUI.
        CurrentCnt.text = (m_currentIndex + 1).ToString();

        cNewLandInfo newInfo = cNewLandManager.Instance.SearchInfo.m_landInfo;
        int land_seq = newInfo.GetIndexToLandSeq(m_currentIndex);
        tNewLandInfo landInfo = newInfo.GetLand(land_seq);
        // Target info here is keyed by land_seq, not by list position. If none exists, the method
        // returns after updating the markers and the counter, and the rest of the panel keeps the
        // previous land's data.
        cNewLandTargetBaseInfo baseInfo = cNewLandManager.Instance.SearchInfo.GetTargetUserInfo(land_seq);
        if (baseInfo == null)
        {
            return;
        }

        LastConnectTime.text = Util.GetRemainTime(baseInfo.last_connect) + " " + DataString.Get("UI_TEXT_PRE_CONNECT");
        UserLevel.text = "Lv" + baseInfo.target_user_level;
        UserName.text = baseInfo.target_user_nickname;
        if (baseInfo.target_guild_icon > 0)
        {
            UserGuildIcon.gameObject.SetActive(true);
            UserGuildIcon.mainTexture = Util.getGuildSymbolTex(baseInfo.target_guild_icon);
            UserGuildName.text = baseInfo.target_guild_name;
        }
        else
        {
            UserGuildIcon.gameObject.SetActive(false);
            UserGuildIcon.mainTexture = null;
            UserGuildName.text = DataString.Get("UI_GUILD_NOT_JOIN");
        }
        
        cNewLandManager.Instance.SetLandImageSprite(LandIcon, landInfo.land_icon);
        NewLandDefine.SetLandGradeLabel(LandGradeText, landInfo.land_type);
        LandName.text = landInfo.land_name;

        if (landInfo.GetLandType() == NewLandDefine.LandResourceType.none)
        {
            LandResource.gameObject.SetActive(false);
        }
        else
        {
            LandResource.gameObject.SetActive(true);
            LandResource.SetData(landInfo.GetResourceData(), cUILandResource.EType.PerMin);
        }

        Buff[0].SetData(cUILandBuffInfo.EType.Attack, landInfo.attack_plus_level);
        Buff[1].SetData(cUILandBuffInfo.EType.Defence, landInfo.defense_plus_level);
        Buff[2].SetData(cUILandBuffInfo.EType.HP, landInfo.hp_plus_level);

        // Slots are cleared first, since the previous land may have had heroes in slots that this
        // one leaves empty.
        for (int i = 0; i < Heros.Length; ++i)
        {
            Heros[i].SetNoneHero();
        }

        List<tNewLandPostingHeroInfo> heroList = cNewLandManager.Instance.GetLandPostHeroWithTempHero(newInfo.GetPostingHeroList(landInfo.land_seq), landInfo.land_type);
        for (int i = 0; i < heroList.Count; i++)
        {
            int slotNo = heroList[i].slot_no;
            Heros[slotNo].SetHeroByPlunderEnemy(heroList[i].hero_info_no, heroList[i].hero_level, heroList[i].hero_strengthen, heroList[i].is_leader == 1, false, heroList[i].costume_info_no);

            if (heroList[i].is_leader == 1)
            {
                UserPic.mainTexture = Util.getFaceTex(heroList[i].hero_info_no, heroList[i].costume_info_no);
            }
        }

        Mercenary.gameObject.SetActive(false);

        // Protection turns on both the shield icon and ProtectObject. ProtectObject being active
        // is what lets UpdateProtectTime refresh ProtectTime on every step.
        if (landInfo.isOccupyLandProtect)
        {
            ShieldObject.SetActive(true);
            ProtectObject.SetActive(true);
        }
        else
        {                     
            ShieldObject.SetActive(false);
            ProtectObject.SetActive(false);
        }

        List<tNewLandHireSoldierInfo> hireSoldierInfoList = newInfo.GetHireSoldierList(landInfo.land_seq);

        // A missing or empty hire list or a first entry with no hero_info all count as no soldier on guard.
        if (hireSoldierInfoList == null || hireSoldierInfoList.Count == 0 || hireSoldierInfoList[0].hero_info == null)
        {
            HaveSoldier.SetActive(false);
        }
        else
        {
            HaveSoldier.SetActive(true);
        }

        DataFormLandBonusRewardInfo rewardInfo = GameData.Instance.mLandBonusRewardInfo.Get(landInfo.reward_info_no);
        if (rewardInfo == null)
        {
            KeyRewardIcon.gameObject.SetActive(false);
            KeyRewardDesc.gameObject.SetActive(false);
        }
        else
        {
            // Both widgets are re-enabled because an earlier land with no reward entry may have
            // hidden them.
            KeyRewardIcon.gameObject.SetActive(true);
            KeyRewardDesc.gameObject.SetActive(true);
            KeyRewardIcon.spriteName = rewardInfo.reward_icon;
            KeyRewardDesc.text = rewardInfo.reward_desc;
        }

        // Unlike SetOccupyLandInfo, the gold cost here is written without checking whether the
        // label is active, and it uses the browsed land's own type.
        StartCostGoldLabel.text = cNewLandManager.Instance.DataInfo.GetLandOccupyCostByGold(landInfo.land_type).ToString();
    }

    /// <summary>
    /// Starts a new all-area search for gold. It does nothing while the lobby's cloud loading runs,
    /// and opens the gold charge popup if the player's gold is below
    /// search_cost_for_occupy_by_gold.
    /// </summary>
    private void OnAnotherFind()
    {
        if (cNewLandManager.Instance.m_uiPlunderLobby.mCloudLoading)
        {
            return;
        }

        if (GlobalData.Instance.UserInfo.mGold < cNewLandManager.Instance.DataInfo.search_cost_for_occupy_by_gold)
        {
            LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
            return;
        }

        // Searches again with the previous search type. On success this popup closes and a fresh
        // copy of the same prefab opens in ALL_SEARCH_LAND mode to show the new result. On any
        // other result the current popup stays as it is.
        cNewLandManager.Instance.QuerySearchAllArea(cNewLandManager.Instance.DataInfo.previous_search_type,
                                                    delegate(cNewLandManager.EResult result)
                                                    {
                                                        if (result == cNewLandManager.EResult.Success)
                                                        {
                                                            ClosePopup();

                                                            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Land_Search_By_LocalOccupy_New");
                                                            GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                                                            cUIOccupyTargetInfo info = popupObj.GetComponent<cUIOccupyTargetInfo>();
                                                            info.SetData(emOccupyType.ALL_SEARCH_LAND);
                                                        }
                                                    });
    }

    /// <summary>
    /// Steps forward through the nearby list. The index may pass the end, because
    /// SetOccupyNearLandInfo wraps it back to 0.
    /// </summary>
    private void OnNextLand()
    {
        m_currentIndex++;
        SetOccupyNearLandInfo();
    }

    /// <summary>
    /// Steps backward. An index of -1 is wrapped to the last entry by SetOccupyNearLandInfo.
    /// </summary>
    private void OnPrevLand()
    {
        m_currentIndex--;
        SetOccupyNearLandInfo();
    }
    /// <summary>
    /// 점령하기 버튼
    /// </summary>
    private void OnOccupy()
    {
        // Once a battle start is pending, further presses are ignored.
        if (m_bStartBattle)
        {
            return;
        }

        // Reclaim with no paid cost starts at once. With a cost, a yes/no popup asks first.
        // Confirming checks stars, opens the star charge popup if there are too few, and otherwise
        // sets m_bUseStar and starts the reclaim.
        if (m_emOccupyType == emOccupyType.RECLAIM_LAND)
        {
            int cost = cNewLandManager.Instance.NewLandMyInfo.paid_reclaim_cost;
            if (cost == 0)
            {
                StartReclaim();
            }
            else
            {
                Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                                         string.Format(DataString.Get("UI_TEXT_START_NEW_LAND_RECLAIM_USE_STAR"), cNewLandManager.Instance.NewLandMyInfo.max_reclaim_cnt, cost),
                                         Popup.Type.YESNO);

                popup.clickOk = delegate()
                {
                    if (GlobalData.Instance.UserInfo.mStar < cost)
                    {
                        LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
                        return;
                    }

                    m_bUseStar = true;
                    StartReclaim();
                };

                popup.clickCancel = delegate()
                {
                };
            }

        }
        
        else
        {
            // The target owner is found the same way the panel was filled. Nearby mode uses the
            // browsed land's sequence, and the other modes use key 0. A missing owner aborts the
            // press.
            if (cNewLandManager.Instance.SearchInfo == null)
            {
                return;
            }

            cNewLandTargetBaseInfo baseInfo;

            if (m_emOccupyType == emOccupyType.LOCAL_SEARCH_LAND)
            {
                cNewLandInfo newInfo = cNewLandManager.Instance.SearchInfo.m_landInfo;
                int land_seq = newInfo.GetIndexToLandSeq(m_currentIndex);
                baseInfo = cNewLandManager.Instance.SearchInfo.GetTargetUserInfo(land_seq);
            }
            else
            {
                baseInfo = cNewLandManager.Instance.SearchInfo.GetTargetUserInfo(0);
            }

            if (baseInfo == null)
            {
                return;
            }

            // When the target's guild name is non-empty and equals the player's own guild name, a
            // yes/no warning comes first. Only Ok continues to the cost check. Guilds are matched
            // by name string, not by icon or any id.
            if (baseInfo != null &&
                baseInfo.target_guild_name != null &&
                baseInfo.target_guild_name.Length > 0 &&
                GlobalData.Instance.GuildDataInfo != null &&
                GlobalData.Instance.GuildDataInfo.MyGuildInfo != null &&
                GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_name == baseInfo.target_guild_name)
            {
                Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                    DataString.Get("UI_TEXT_OCCUPY_TARGET_SAME_GUILD"), Popup.Type.YESNO);
                popup.clickCancel = delegate ()
                {

                };
                popup.clickOk = delegate ()
                {
                    CheckUseCostOccupy();
                };
            }
            else
            {
                CheckUseCostOccupy();
            }
        }
    }

    /// <summary>
    /// Begins a reclaim battle. The reclaim detail's battle data becomes the battle start data, the
    /// core type and battle type are set, and the damage meter names are filled before simulation
    /// starts.
    /// </summary>
    private void StartReclaim()
    {

        LocalDefine.BattleStartData = cNewLandManager.Instance.ReClaimDetailInfo.BattleData;

        GlobalData.Instance.CoreType = ECoreType.NewLand;

        cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Reclaim);
        SetDamageMeterUserInfoByReclaim();
        CreateSimulateData();
    }

    /// <summary>
    /// The local player goes into the attacker entry. The defender entry takes the reclaim detail's
    /// attacker_level and attacker_user_nickname, the same values shown in the reclaim panel.
    /// </summary>
    private void SetDamageMeterUserInfoByReclaim()
    {
        int attackLevel = GlobalData.Instance.UserInfo.LordInfo.Level;
        string attackNickname = GlobalData.Instance.UserInfo.mNick;
        cDamageMeterManager.Instance.AttackerInfo.Build(attackLevel, attackNickname);

        tNewLandReClaimDetailInfo reclaimLandInfo = cNewLandManager.Instance.ReClaimDetailInfo;
        cDamageMeterManager.Instance.DefenderInfo.Build(reclaimLandInfo.attacker_level, reclaimLandInfo.attacker_user_nickname);
    }

    /// <summary>
    /// Decides how the occupation is paid for, then opens the land selection popup. It clears
    /// m_bUseStar first, so only an Ok in the star popup below can set it. A protected land stops
    /// here with a notice.
    /// </summary>
    private void CheckUseCostOccupy()
    {
        m_bUseStar = false;

        // The land is looked up from m_currentIndex in every mode. Outside nearby mode that index
        // is still at its starting value of 0.
        cNewLandInfo newInfo = cNewLandManager.Instance.SearchInfo.m_landInfo;
        int land_seq = newInfo.GetIndexToLandSeq(m_currentIndex);
        tNewLandInfo landInfo = newInfo.GetLand(land_seq);

        if (landInfo.isOccupyLandProtect)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_OCCUPY"));
            return;
        }

        int occupyCnt = cNewLandManager.Instance.DataInfo.remain_Occupy_Count;
        // Stars are charged when no free occupations remain, and always for hot land. Hot land
        // uses m_hotLandCost and the others use OCCUPY_STAR_COST. Confirming checks mStar against
        // that cost and opens the star charge popup if it falls short. Otherwise it sets
        // m_bUseStar and continues.
        if (occupyCnt <= 0 || m_emOccupyType == emOccupyType.HOT_LAND)
        {
            int cost = NewLandDefine.OCCUPY_STAR_COST;
            if (m_emOccupyType == emOccupyType.HOT_LAND)
            {
                cost = m_hotLandCost;
            }

            Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                                     string.Format(DataString.Get("UI_TEXT_START_NEW_LAND_OCCUPY_USE_STAR"), cNewLandManager.Instance.DataInfo.today_land_occupy_cnt, cost),
                                     Popup.Type.YESNO);
            popup.clickOk = delegate()
            {
                if (GlobalData.Instance.UserInfo.mStar < cost)
                {
                    LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
                    return;
                }

                m_bUseStar = true;
                ShowSelectMyLandPopup();
            };

            popup.clickCancel = delegate()
            {
                m_bUseStar = false;
            };
        }
        else
        {
            // When a shop buff is selected, BUFF_COST is held back from the gold before comparing
            // it with the land's gold cost. For example, with 1000 gold, a buff cost of 200 and an
            // occupy cost of 900, only 800 is counted, so the gold charge popup opens.
            int nHaveGold = GlobalData.Instance.UserInfo.mGold;
            if (GlobalData.Instance.NewLandShopInfo.Type != tNewLandShopInfo.EType.None)
            {
                nHaveGold -= NewLandDefine.BUFF_COST;
            }

            if (nHaveGold < cNewLandManager.Instance.DataInfo.GetLandOccupyCostByGold(landInfo.land_type))
            {
                LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
                return;
            }

            ShowSelectMyLandPopup();
        }
    }

    /// <summary>
    /// Opens the popup where the player picks one of their own lands. Its StartOccupyCallback is
    /// SendOccupy, so the occupation continues only after that popup calls back.
    /// </summary>
    private void ShowSelectMyLandPopup()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Occupy_Select");
        GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUISelectMyLand info = popupObj.GetComponent<cUISelectMyLand>();
        info.BuildUI(true);
        info.StartOccupyCallback = new cUISelectMyLand.StartOccupyDelegate(SendOccupy);
    }

    /// <summary>
    /// Reserves the target with the server where the mode needs it, then calls StartOccupy. Nearby
    /// mode reserves by land_seq and land type. All-search mode skips the reservation. The
    /// remaining branch reserves by hot stage sequence. A result other than Success stops the flow
    /// without a message.
    /// </summary>
    private void SendOccupy()
    {
        if (m_emOccupyType == emOccupyType.LOCAL_SEARCH_LAND)
        {
            cNewLandInfo newInfo = cNewLandManager.Instance.SearchInfo.m_landInfo;
            int land_seq = newInfo.GetIndexToLandSeq(m_currentIndex);
            tNewLandInfo landInfo = newInfo.GetLand(land_seq);
            // The snapshot is taken before the reserve request, so RequestBattleInfo can restore
            // SearchInfo.m_landInfo if the battle start later fails on the network.
            SetPrevLandInfo(newInfo);

            cNewLandManager.Instance.QueryReserveForNearOccupy(land_seq, landInfo.land_type,
                                                               delegate(cNewLandManager.EResult result)
                                                               {
                                                                   if (result == cNewLandManager.EResult.Success)
                                                                   {
                                                                       StartOccupy();
                                                                   }
                                                               });
        }
        else if (m_emOccupyType == emOccupyType.ALL_SEARCH_LAND)
        {
            StartOccupy();
        }
        else
        {
            cNewLandManager.Instance.QueryReserveForHotLandOccupy(m_land_hot_stage_seq,
                                                                    delegate(cNewLandManager.EResult result)
                                                                    {
                                                                        if (result == cNewLandManager.EResult.Success)
                                                                        {
                                                                            StartOccupy();
                                                                        }
                                                                    });
        }
        
    }

    /// <summary>
    /// Prepares an occupy battle from list entry 0 of the search info. It sets the land type under
    /// attack, with the hot land type overriding entry 0's type, and sets the battle start data,
    /// battle type and damage meter names before simulation.
    /// </summary>
    private void StartOccupy()
    {
        cNewLandSearchInfo searchInfo  = cNewLandManager.Instance.SearchInfo;
        tNewLandInfo landInfo = searchInfo.GetLandList()[0];
        cNewLandTargetBaseInfo baseInfo = cNewLandManager.Instance.SearchInfo.m_targetInfo;

        GlobalData.Instance.CoreType = ECoreType.NewLand;

        if (m_emOccupyType == emOccupyType.HOT_LAND)
        {
            cNewLandManager.Instance.AttackLandType = m_hotLandType;
        }
        else
        {
            cNewLandManager.Instance.AttackLandType = landInfo.land_type;
        }


        LocalDefine.BattleStartData = searchInfo.BattleData;

        cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Occupy);
        SetDamageMeterUserInfoByOccupy();
        CreateSimulateData();
    }


    /// <summary>
    /// The local player goes into the attacker entry. The defender entry comes from
    /// SearchInfo.m_targetInfo, not from the per-land target info used to fill the panel.
    /// </summary>
    private void SetDamageMeterUserInfoByOccupy()
    {
        int attackLevel = GlobalData.Instance.UserInfo.LordInfo.Level;
        string attackNickname = GlobalData.Instance.UserInfo.mNick;
        cDamageMeterManager.Instance.AttackerInfo.Build(attackLevel, attackNickname);

        cNewLandTargetBaseInfo baseInfo = cNewLandManager.Instance.SearchInfo.m_targetInfo;
        cDamageMeterManager.Instance.DefenderInfo.Build(baseInfo.target_user_level, baseInfo.target_user_nickname);
    }

    /// <summary>
    /// Keeps only the latest snapshot, always at index 0, which is where RequestBattleInfo reads
    /// it.
    /// </summary>
    private void SetPrevLandInfo(cNewLandInfo prev_land_info)
    {
        mPrevLandInfo.Clear();
        mPrevLandInfo.Add(prev_land_info);
    }

    /// <summary>
    /// Slides the land list panel between local y 234 (open) and 85 (closed) over 0.2 seconds. Any
    /// running tween is stopped first, so quick repeated presses do not stack moves. Flipping the
    /// arrow sprite's y scale mirrors it to show the direction.
    /// </summary>
    private void OnShowLandList()
    {
        m_bShowLandList = !m_bShowLandList;
        iTween.Stop(ShowLandListObject);
        if (m_bShowLandList == true)
        {
            iTween.MoveTo(ShowLandListObject, iTween.Hash("y", 234f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
            ShowLandListSprite.transform.localScale = new Vector3(1, -1, 1);
        }
        else
        {
            iTween.MoveTo(ShowLandListObject, iTween.Hash("y", 85f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
            ShowLandListSprite.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// 팝업 닫기
    /// </summary>
    private void doBack()
    {
        // Ignored while a battle start is pending or once the popup is closed. Otherwise it clears
        // every popup through PopupBase.ClearAllPopup, not only this one.
        if (m_bStartBattle)
        {
            return;
        }

        if (isClosed)
        {
            return;
        }

        PopupBase.ClearAllPopup();
    }

    /// <summary>
    /// Toggles the attack buff. Pressing it again returns the type to None, and choosing it
    /// replaces any other buff, so at most one highlight is on. Gold is checked against BUFF_COST
    /// even when deselecting. The chosen type is sent as an int with every battle start request.
    /// </summary>
    private void OnSelectItem1()
    {
        if (GlobalData.Instance.UserInfo.mGold < NewLandDefine.BUFF_COST)
        {
            Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
            return;
        }

        if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.AtkUp)
        {
            GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.None;

            ItemSelect[0].SetActive(false);
            ItemSelect[1].SetActive(false);
            ItemSelect[2].SetActive(false);
        }
        else
        {
            GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.AtkUp;

            ItemSelect[0].SetActive(true);
            ItemSelect[1].SetActive(false);
            ItemSelect[2].SetActive(false);
        }
    }

    /// <summary>
    /// Same toggle as OnSelectItem1, for the defence buff and highlight 1.
    /// </summary>
    private void OnSelectItem2()
    {
        if (GlobalData.Instance.UserInfo.mGold < NewLandDefine.BUFF_COST)
        {
            Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
            return;
        }

        if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.DefUp)
        {
            GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.None;

            ItemSelect[0].SetActive(false);
            ItemSelect[1].SetActive(false);
            ItemSelect[2].SetActive(false);
        }
        else
        {
            GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.DefUp;

            ItemSelect[0].SetActive(false);
            ItemSelect[1].SetActive(true);
            ItemSelect[2].SetActive(false);
        }
    }

    /// <summary>
    /// Same toggle as OnSelectItem1, for the HP buff and highlight 2.
    /// </summary>
    private void OnSelectItem3()
    {
        if (GlobalData.Instance.UserInfo.mGold < NewLandDefine.BUFF_COST)
        {
            Popup.Show(DataString.Get("UI_LABEL_PRODUCT_EQUIP_NO_GOLD"));
            return;
        }

        if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.HpUp)
        {
            GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.None;

            ItemSelect[0].SetActive(false);
            ItemSelect[1].SetActive(false);
            ItemSelect[2].SetActive(false);
        }
        else
        {
            GlobalData.Instance.NewLandShopInfo.Type = tNewLandShopInfo.EType.HpUp;

            ItemSelect[0].SetActive(false);
            ItemSelect[1].SetActive(false);
            ItemSelect[2].SetActive(true);
        }
    }

    /// <summary>
    /// 전투 시작
    /// </summary>
    private void CreateSimulateData()
    {
        // If the popup is already closed, nothing starts. Otherwise m_bStartBattle is set before
        // the simulation, so the countdown's doBack and repeated occupy presses are blocked from
        // this point.
        if (isClosed)
            return;

        m_bStartBattle = true;

        cBattleSimulateController battleSimulate = new cBattleSimulateController();

        // Switches to the social placement group and loads group 1 into the global placement. This
        // hero layout is what the simulation receives.
        cPlacementGroupManager.Instance.SetCurrentGroupForSocialGroup();
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getGroupInfo(1));

        // When the simulation data is ready, its callback sends the battle start request for the
        // current mode.
        battleSimulate.CreateBattleSimulateData(gameObject, cGlobalPlacement.Instance.GetLocationsHeroInfo(), delegate
        {
            RequestBattleInfo();
        }, true);
    }

    /// <summary>
    /// 전투 정보 요청
    /// </summary>
    private void RequestBattleInfo()
    {

        // Hot land and reclaim load the "BattleNormal" scene on Success. On NetworkFailed they
        // clear m_bStartBattle and close all popups. Any other result leaves m_bStartBattle set,
        // so the popup stays blocked.
        if (m_emOccupyType == emOccupyType.HOT_LAND)
        {
            cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.HotLand);
            cNewLandManager.Instance.QueryHotLandBattleStart(m_land_hot_stage_seq, (int)GlobalData.Instance.NewLandShopInfo.Type,

                                                                            delegate(cNewLandManager.EResult result)
                                                                            {
                                                                                if (result == cNewLandManager.EResult.Success)
                                                                                {
                                                                                    SceneChanger.LoadLevelPPL("BattleNormal");
                                                                                }
                                                                                else if (result == cNewLandManager.EResult.NetworkFailed)
                                                                                {
                                                                                    m_bStartBattle = false;
                                                                                    doBack();
                                                                                }
                                                                            });
        }
        else if (m_emOccupyType == emOccupyType.RECLAIM_LAND)
        {
            cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Reclaim);
            cNewLandManager.Instance.QueryReclaimStart(m_bUseStar, cNewLandManager.Instance.ReclaimLandInfo.land_seq, (int)GlobalData.Instance.NewLandShopInfo.Type,

                                                                            delegate(cNewLandManager.EResult result)
                                                                            {
                                                                                if (result == cNewLandManager.EResult.Success)
                                                                                {
                                                                                    SceneChanger.LoadLevelPPL("BattleNormal");
                                                                                }
                                                                                else if (result == cNewLandManager.EResult.NetworkFailed)
                                                                                {
                                                                                    m_bStartBattle = false;
                                                                                    doBack();
                                                                                }
                                                                            });
        }
        else
        {
            cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Occupy);
            // Occupy start, used for nearby and all-search modes. The callback first checks the
            // simulation's IsUserWin and, if the player won, saves the occupy data for the current
            // land position, whatever the server result. It then clears m_bStartBattle for every
            // result.
            cNewLandManager.Instance.QueryOccupyBattleStart((int)GlobalData.Instance.NewLandShopInfo.Type,
                                                            m_bUseStar,

                                                            delegate(cNewLandManager.EResult result)
                                                            {
                                                                if (GlobalData.Instance.BattleSimulateDataManager.IsUserWin)
                                                                {
                                                                    cNewLandSearchInfo searchInfo = cNewLandManager.Instance.SearchInfo;
                                                                    tNewLandInfo landInfo = searchInfo.GetLandList()[0];
                                                                    cNewLandTargetBaseInfo baseInfo = cNewLandManager.Instance.SearchInfo.m_targetInfo;
                                                                    NewLandDefine.SaveOccupyData(cNewLandManager.Instance.CurrLandPosition);
                                                                }
                                                                m_bStartBattle = false;
                                                                if (result == cNewLandManager.EResult.Success)
                                                                {
                                                                    SceneChanger.LoadLevelPPL("BattleNormal");
                                                                }
                                                                else if (result == cNewLandManager.EResult.NetworkFailed)
                                                                {
                                                                    // On network failure in nearby mode, the snapshot
                                                                    // taken in SendOccupy is put back into
                                                                    // SearchInfo.m_landInfo before all popups are
                                                                    // closed.
                                                                    if (m_emOccupyType == emOccupyType.LOCAL_SEARCH_LAND)
                                                                    {
                                                                        cNewLandManager.Instance.SearchInfo.m_landInfo = mPrevLandInfo[0];
                                                                    }
                                                                    
                                                                    m_bStartBattle = false;
                                                                    doBack();
                                                                }
                                                            });
        }
    }
}
