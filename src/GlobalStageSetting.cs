/*
 * Holds the stage chosen for the next battle as a process-wide singleton. GetStage decides which
 * stage applies from GlobalData.Instance.CoreType: the stored stage for normal play, or a stage
 * looked up from the current infinite-ordeal or guild-battle state. In those two modes the stored
 * stage is ignored.
 */
using UnityEngine;

public class GlobalStageSetting
{
    static GlobalStageSetting _this;
	DataFormStage _stage;

    private GlobalStageSetting() { }

    public static GlobalStageSetting Instance()
    {
        if (_this == null)
        {
            _this = new GlobalStageSetting();
        }
        return _this;
    }

    public void SetStage(DataFormStage item)
    {
		_stage = item;
        // Recording the field and its world here lets later screens return to the place the stage
        // was picked from.
        cFieldData.lastFieldNo = item.field_info_no;
        cFieldData.lastWorldNo = GameData.Instance.mField.Get(item.field_info_no).worldNo;
    }

    public void MakeStage4AT()
    {
        // Stores a fixed stage number; GetClsStage looks up the same number without storing it.
        _stage = GameData.Instance.mStages.GetStage(10101);
    }

    public DataFormStage GetStage()
    {
        // Any core type not listed here falls through and returns null.
        switch (GlobalData.Instance.CoreType)
        {
            case ECoreType.Normal:
                return _stage;

            case ECoreType.InfiniteOrdeal:
                DataFormInfiniteOrdeal infiniteData = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
                return GameData.Instance.mStages.GetStage(infiniteData.stage_info_no);

            case ECoreType.GuildBattle:
                cGuildBattleInfo info = GlobalData.Instance.GuildDataInfo.GuildBattleInfo;
                return GameData.Instance.mStages.GetStage(info.stage_info_no);
        }
        return null;
    }

    public DataFormStage GetClsStage()
    {
        return GameData.Instance.mStages.GetStage(10101);
    }
}
