/*
 * Shows one hot-land entry in a scroll list and starts an occupy attempt from it. SetData copies a
 * cHotLandInfo into the labels, the resource widget and three buff widgets, and caches the entry
 * and its star cost. It then greys out the occupy controls when the current hour is outside the
 * hot-land window. The occupy handler reads the cached entry and cost, so SetData must run before
 * it.
 */
using System;
using UnityEngine;

public class cUINewLandHotListItem : cUIScrollListBase
{
    public UILabel LandName;
    public UISprite LandImage;
    public UILabel RankLabel;
    public cUILandResource Resource;
    public UILabel RewardStar;
    public UILabel CostStar;
    public cUILandBuffInfo[] BuffInfo;
    public UIWidget[] OccupyWidgets;
    public BoxCollider OccupyCollider;

    /// <summary>
    /// Set on every SetData call. It is shown with a leading minus and passed on to the occupy
    /// popup.
    /// </summary>
    private int m_hotLandCost;

    private cHotLandInfo m_hotLandInfo;

    public void SetData(cHotLandInfo hotLandInfo)
    {
        // Cached so OnStartOccupy can read land_seq, land_hot_stage_seq and land_type later.
        m_hotLandInfo = hotLandInfo;

        cNewLandManager.Instance.SetLandImageSprite(LandImage, hotLandInfo.land_icon);
        LandName.text = hotLandInfo.land_name;
        RankLabel.text = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_PLUNDER_HOT_POPULARITY"), hotLandInfo.rank, DataString.Get("UI_LABEL_RANK2"));
        Resource.SetData(hotLandInfo.GetResourceData(), cUILandResource.EType.PerMin);
        RewardStar.text = LocalDefine.GetConcatString("+", hotLandInfo.accum_star_cnt);

        // Only ranks 1 to 3 look up a cost; other ranks get a cost of 0, the same as a fresh item,
        // even if this item is reused.
        m_hotLandCost = 0;
        if (hotLandInfo.rank <= 3)
        {
            m_hotLandCost = cNewLandManager.Instance.HotLandListInfo.GetCost(hotLandInfo.land_type, hotLandInfo.rank);
        }
        CostStar.text = LocalDefine.GetConcatString("-", m_hotLandCost.ToString());

        // BuffInfo needs at least three elements, used in a fixed order: 0 attack, 1 defence, 2
        // HP.
        BuffInfo[0].SetData(cUILandBuffInfo.EType.Attack, hotLandInfo.buff_attack_level, hotLandInfo.buff_attack_finish_time);
        BuffInfo[1].SetData(cUILandBuffInfo.EType.Defence, hotLandInfo.buff_defense_level, hotLandInfo.buff_defense_finish_time);
        BuffInfo[2].SetData(cUILandBuffInfo.EType.HP, hotLandInfo.buff_hp_level, hotLandInfo.buff_hp_finish_time);

        SetOccupyWiget();
    }

    private void SetOccupyWiget()
    {
        DateTime now = cTime.ToDateTime(cTime.Now_Unix);
        int startHour = cNewLandManager.Instance.HotLandListInfo.start_time_for_hot_land;
        int endHour = cNewLandManager.Instance.HotLandListInfo.end_time_for_hot_land;

        // Only the hour is compared, and both ends are inclusive. With start 12 and end 22, 22:59
        // stays active and 23:00 is greyed out.
        if (now.Hour < startHour || now.Hour > endHour)
        {
            for (int i = 0; i < OccupyWidgets.Length; i++)
            {
                // All three channels are 128/255, a mid grey. Disabling the collider below is what
                // actually blocks presses.
                OccupyWidgets[i].color = new Color(0.5019608f, 0.5019608f, 0.5019608f);
            }
            OccupyCollider.enabled = false;
        }
    }

    /// <summary>
    /// 점령 버튼 누를시
    /// </summary>
    private void OnStartOccupy()
    {
        // A land that GetMyLand already returns for this land_seq cannot be occupied, so a notice
        // is shown and no query is sent.
        tNewLandInfo myland = cNewLandManager.Instance.GetMyLand( m_hotLandInfo.land_seq );
        if ( myland != null )
        {
            Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_TEXT_NEWLAND_MY_LAND_DONT_OCCUPY" ) );
            return;
        }

        // Only a Success result opens the popup; any other result does nothing here.
        cNewLandManager.Instance.QueryDetailInfoHotLand( m_hotLandInfo.land_hot_stage_seq, delegate(cNewLandManager.EResult result) {
            if ( result == cNewLandManager.EResult.Success )
            {
                GameObject obj = LocalDefine.GetPopupPrefab( "Popup_Plunder_Land_Search_By_LocalOccupy_New" );
                // The popup is created as a child of the popup event handler's object, and the
                // cached cost and stage identifiers are handed to it.
                GameObject landBaseObj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, obj );
                cUIOccupyTargetInfo ui = landBaseObj.GetComponent<cUIOccupyTargetInfo>();
                ui.SetHotLandData( cUIOccupyTargetInfo.emOccupyType.HOT_LAND, m_hotLandCost, m_hotLandInfo.land_hot_stage_seq, m_hotLandInfo.land_type );
            }
        } );
    }
}
