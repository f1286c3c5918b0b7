/// <summary>
/// Defence mission panel: after the base Init, mission type 3 data supplies DefenceGauge's time
/// limit and icon.
/// </summary>
public class cUIMissionDefence : cUIMissionBase
{
    public cUIMissionDefenceGaugeInfo DefenceGauge;

    public override void Init(DataFormMission mission_form)
    {
        base.Init(mission_form);
        DataFormMissionType3 missionType = GameData.Instance.mMissionType3.Get<DataFormMissionType3>(this.mMissionForm.mission_type_info_no);
        this.DefenceGauge.SetLimitTime(missionType.time);
        this.DefenceGauge.SetIcon(missionType.icon);
    }
}
