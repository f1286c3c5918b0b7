/*
 * Overkill mission panel: shows the user team's overkill damage against a cap from mission type 12
 * data, animating the number over one second whenever the battle core reports new overkill damage.
 */
using UnityEngine;

public class cUIMissionOverkill : cUIMissionBase
{
    public UILabel Damage;

    public UILabel MaxDamage;

    private int mCurrentDamage;

    private int mMaxDamage;

    public override void Init(DataFormMission mission_form)
    {
        base.Init(mission_form);

        DataFormMissionType12 missionType = GameData.Instance.mMissionType12.Get<DataFormMissionType12>(this.mMissionForm.mission_type_info_no);

        this.mMaxDamage = missionType.overkill;

        this.MaxDamage.text = LocalDefine.GetConcatString(new object[]
        {
            "/",
            this.mMaxDamage.ToString()
        });

        this.DamageUpdate(0f);
    }

    public override void UpdateSubject(cSubjectParam param)
    {
        if (param is cOverKillDamageParam)
        {
            cOverKillDamageParam overkillParam = param as cOverKillDamageParam;
            if (overkillParam.Team.IsUserTeam)
            {
                this.SetDamage((int)overkillParam.Damage);
            }
        }
    }

    public void SetDamage(int current)
    {
        iTween.Stop(base.gameObject);
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            this.mCurrentDamage,
            "to",
            current,
            "time",
            1,
            "onupdate",
            "DamageUpdate"
        }));
        // The stored value is the new target, not what the label shows mid-tween, so a second
        // update within the second starts from the earlier target: 100 then 300 animates 100 to
        // 300 even if the label read 150.
        this.mCurrentDamage = current;
    }

    private void DamageUpdate(float v)
    {
        this.Damage.text = ((long)v).ToString();
    }
}
