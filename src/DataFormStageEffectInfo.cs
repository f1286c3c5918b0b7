/*
 * Places a named effect in a stage by position, rotation and scale, each given as three separate
 * float components.
 */
#region using
#endregion

public class DataFormStageEffectInfo : IDataForm
{
    public int stage_effect_info;
    public int stage_info_no;
    public string effect_name;
    public float pos_x;
    public float pos_y;
    public float pos_z;
    public float rot_x;
    public float rot_y;
    public float rot_z;
    public float scale_x;
    public float scale_y;
    public float scale_z;
}
