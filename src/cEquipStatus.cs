using UnityEngine;

/// <summary>
/// Equipment stats use only the base cStatus fields. addStatus accumulates, while the Update
/// methods overwrite.
/// </summary>
public class cEquipStatus : cStatus
{   
    /// <summary>
    /// 加算
    /// </summary>
    /// <param name="in_str"></param>
    /// <param name="in_def"></param>
    /// <param name="in_hp"></param>
    /// <param name="in_dex"></param>
    /// <param name="in_int"></param>
    public void addStatus(int in_str, int in_def, int in_hp, int in_dex, int in_int)
    {
        // This adds to the current values, so calling it twice with the same gear counts that gear
        // twice. For example, STR 10 plus 5, applied twice, gives 20.
        STR += in_str;
        DEF += in_def;
        HP += in_hp;
        DEX += in_dex;
        INT += in_int;
    }

    /// <summary>
    /// STR代入
    /// </summary>
    /// <param name="in_str"></param>
    public void UpdateSTR(int in_str)
    {
        // Unlike addStatus, this replaces STR and discards anything added before.
        STR = in_str;
    }

    /// <summary>
    /// DEF代入
    /// </summary>
    /// <param name="in_def"></param>
    public void UpdateDEF(int in_def)
    {
        DEF = in_def;
    }
}
