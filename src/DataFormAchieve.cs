/*
 * Holds one achievement record as public fields through IDataForm; it has no methods, so the code
 * that fills and reads it sets each value's meaning.
 */
using UnityEngine;

public class DataFormAchieve : IDataForm
{
    public int infoNo;
    public int groupNo;
    public int achieve_level;
    public int needCnt;
    public int type;
    public int requireLevel;
    public string name;
    public string status;
    public string icon;
    public string desc;
    public int target_type;
    public int target_info_no;
    public int target_cnt;
    public int navigation_info_no;

}
