/// <summary>
/// At stage start, looks up the additive info named by target_additive_info_no and adds a new
/// additive to the receiver, built through cAdditiveFactory from that record's number, chance,
/// rate, value and turn.
/// </summary>
public class cAdditive315 : cAdditiveStageStart {
    public cAdditive315() {
    }

    protected override bool run() {
        DataFormAdditiveInfo data = GameData.Instance.mAdditiveInfo.Get(this.AdditiveInfoForm.target_additive_info_no);
        // An unknown number adds nothing and returns false.
        if(data == null) {
            return false;
        } else {
            AdditiveReceiver.Core.AdditiveManager.Add(AdditiveReceiver, cAdditiveFactory.GetAdditive(data.additive_info_no, data.chance, data.rate, data.value, data.turn, null, AdditiveReceiver, true, this.AdditiveLevel), null);
        }
        return true;
    }
}
