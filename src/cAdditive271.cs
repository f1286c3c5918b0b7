/*
 * On being added, branches on the receiver's IsDisease. A diseased receiver takes, as damage from
 * the sender, Value percent of the summed GetDiseaseDamage of every cAdditive83 it holds. Any
 * other receiver gets the additive named by target_additive_info_no put into its TempStatus.
 */
using System.Collections.Generic;

public class cAdditive271 : cAdditiveNone
{
    #region FUNCTION
    public cAdditive271()
    {
    }

    public override void Add(params object[] param)
    {
        IsAdd = false;
        base.Add(param);

        // 状態異常にかかっている
        if (AdditiveReceiver.IsDisease)
        {
            // ダメージ計算
            int disease = 0;
            List<cAdditive83> additive = AdditiveReceiver.HeroAdditiveManager.GetAdditives<cAdditive83>();
            for (int i = 0; i < additive.Count; i++)
            {
                disease += additive[i].GetDiseaseDamage();
            }

            // A total of 200 with Value 50 deals 100, with the fraction cut off by the int cast.
            AdditiveReceiver.DoDamageWithAttacker(AdditiveSender, (int)(disease * Value * 0.01f), false, false);
        }
        else
        {
            DataFormAdditiveInfo df = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
            cAdditiveBase additive = cAdditiveFactory.GetAdditive(df.additive_info_no, df.chance, df.rate, df.value, df.turn, AdditiveSender, AdditiveReceiver, true, AdditiveLevel);
            AdditiveReceiver.status.TempStatus.AddAdditive(additive);
        }
    }

    #endregion
}
