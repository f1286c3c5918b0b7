/*
 * Effect stage event: which effect, its life time, an action and position code, an x, y, z point,
 * and start and finish delays.
 */
#region using
#endregion

public class DataFormStageEffectEvent : IDataForm
{
    public int stage_event_effect_info_no;
    public int effect_no;
    public string effect_name;
    public int effect_id;
    public int life_time;
    public int action;
    public int position;
    public float x;
    public float y;
    public float z;
    public int start_delay;
    public int finish_delay;
}
