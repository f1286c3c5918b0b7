/*
 * Fills a five-slot hero layout from the current placement group and writes "items" and "party"
 * JSON arrays through a LitJson writer. Awake caches the group manager and the leader hero number.
 * Start then reads the user info and lays out the heroes, so the slot components must be assigned
 * before Start runs. The Obsolete attribute has its error flag set, so any reference to this type
 * is a compile error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[Obsolete("이 컴포넌트는 사용되지 않습니다. (cColosseum_New로 대체됨.)", true)]
public class cColosseumLobby : cHeroListFeedback
{
    private cUserInfo mUserInfo;
    
    // 방어덱 리더 정보
    private cHeroInfo mLeaderHeroInfo;

    // 친구 용병목록
    private List<cHeroInfo> mFriendList;
    private cPlacementGroupManager mGroupManager;

    public UIImageButton[] mButtonGroups  = new UIImageButton[5];
    /// <summary>
    /// Indexed by the position LocalDefine.GetHeroPositionBySequence returns, so every placed
    /// hero's position must fall in 0–4 for this five-slot array.
    /// </summary>
    public cUIHeroPos2DItem[] mUIHeroPos2DItems = new cUIHeroPos2DItem[5];
    
    // 리더 영웅번호.
    private int mLeaderHeroNo;
    
    // 용병배치화면 여부
    private bool mbChoosePlacement = false;

    public override void Awake()
    {
        base.Awake();

        this.mGroupManager = cPlacementGroupManager.Instance;
        this.mLeaderHeroNo = cPlacementGroupManager.Instance.getCurrentLeaderHeroNo();
    }

    public override void Start()
    {
        base.Start();
        this.Init0();
    }

    private void Init0()
    {
        this.mUserInfo = GlobalData.Instance.UserInfo;
        this.loadPlacementHeros();
    }

    private void loadPlacementHeros()
    {
        // Points the shared cGlobalPlacement at the current group first, so GetLocations returns
        // that group's heroes rather than those of whatever group was set before.
        cGlobalPlacement.Instance.setGroupInfo(this.mGroupManager.getCurrentGroupInfo());
        List<cBattleLocationInfo> placementHeroLocations = cGlobalPlacement.Instance.GetLocations();
        // With no location list the method returns before the clearing loop, so the slots keep
        // whatever they showed before.
        if (placementHeroLocations == null)
            return;
       
        int iCount = placementHeroLocations.Count;
        // First pass clears every slot to null hero data and turns off its position tween, so
        // slots that get no placed hero below render empty.
        for (int j = 0; j < this.mUIHeroPos2DItems.Length; j++)
        {
            this.mUIHeroPos2DItems[j].setData(this, 
                                              null, 
                                              cHeroListFeedback.FEEDBACK_TYPE_FRIEND, 
                                              false, false);

            TweenPosition tp = this.mUIHeroPos2DItems[j].GetComponent<TweenPosition>();
            if (tp != null)
                tp.enabled = false;
        }
        // Second pass writes each placed hero into its slot; if two locations map to the same
        // position, the later one overwrites the earlier.
        for (int i = 0; i < iCount; i++)
        {
            int pos = LocalDefine.GetHeroPositionBySequence(placementHeroLocations[i].i, placementHeroLocations[i].j);
            this.mUIHeroPos2DItems[pos].setData(this, 
                                                placementHeroLocations[i].Hero, 
                                                cHeroListFeedback.FEEDBACK_TYPE_FRIEND, 
                                                false, false);
        }
    }

    public override void selectHeroItem(int feedback_type, cUIScrollListBase item)
    {
    }

    /// <summary>
    /// 배치화면의 용병리스트중 하나를 누른 경우
    /// </summary>
    public override void placementClick(int type, int pos)
    {
    }

    public override void doGoBattleItemShop()
    {
    }

    void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }

    void doHeroManage()
    {
        // Marks the shared state as a colosseum session with no target user before the scene
        // switch.
        GlobalData.Instance.CoreType = ECoreType.Colosseum;
        GlobalData.Instance.ColosseumTargetUserNo = 0;

        SceneChanger.LoadLevel("HeroManagement2D");
    }

    void WriteColosseumItemInfo(JsonWriter writer)
    {
        writer.WritePropertyName("items");    // 사용하는 아이템
        writer.WriteArrayStart();
        // Writes six zeros, one per item slot.
        for (int i = 0; i < 6; i++)
        {     
            writer.Write(0);
        }
        writer.WriteArrayEnd();
    }

    // 콜로세움 파티정보 전송
    void WriteColosseumPartyInfo(JsonWriter writer)
    {
        // Positions 0–4 start at -1 and position 5 at 0; any position no placed hero maps to is
        // sent with its default.
        int[] party_mercenary_nos = { -1, -1, -1, -1, -1, 0 };
        
        writer.WritePropertyName("party");       // 파티
        writer.WriteArrayStart();

        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> placementHeroLocations = cGlobalPlacement.Instance.GetLocations();
        for (int i = 0; i < placementHeroLocations.Count; i++)
        {
            // Friend heroes are skipped, so their positions keep the default value.
            if (placementHeroLocations[i].Hero.IsFriend)
                continue;

            int pos = LocalDefine.GetHeroPositionBySequence(placementHeroLocations[i].i, placementHeroLocations[i].j);
            party_mercenary_nos[pos] = placementHeroLocations[i].Hero.hero_no;
        }

        for (int i = 0; i < 6; i++)
        {
            writer.Write(party_mercenary_nos[i]);    // 0 번 인덱스가 젤 뒤
        }
        writer.WriteArrayEnd();
    }
}
