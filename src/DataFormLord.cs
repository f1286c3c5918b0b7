/*
 * Lord definition row with face, type fields, level cap, a level-up experience rate and a
 * description, and no logic.
 */
#region using
#endregion


public class DataFormLord : IDataForm
{
    public int lordInfoNo;
    public int face;
    public int selected_type;
    public int battle_type;
    public string name;
    public int max_level;
    public int ippn_hero_info_no;
    public int levelUpExpRate;
    public string desc;
}
