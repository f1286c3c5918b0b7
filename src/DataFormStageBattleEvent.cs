#region using
#endregion

/// <summary>
/// Battle event row; return_x, y and z are used only when custom_return is set.
/// </summary>
public class DataFormStageBattleEvent : IDataForm
{
    public int stage_event_battle_info_no;
    public int battle_no;
    public int attacker;
	public int function;
	public int function_param;
	public int damage;
	public int camera_animation;
    public int start_delay;
    public int play_time;
    public int finish_delay;
	/// <summary>
	/// Nonzero means the unit returns to the return point instead of its own place.
	/// </summary>
	public int custom_return;	//전투 종료후 원래대로 돌아올 때 특정 위치가 아닌 지정한 위치로 돌아오는지 여부
	public float return_x;		//전투 종료후 원래대로 돌아올 때 특정 위치가 아닌 지정한 위치로 돌아오는지 여부 True일 경우 X
	public float return_y;		//전투 종료후 원래대로 돌아올 때 특정 위치가 아닌 지정한 위치로 돌아오는지 여부 True일 경우 Y
	public float return_z;		//전투 종료후 원래대로 돌아올 때 특정 위치가 아닌 지정한 위치로 돌아오는지 여부 True일 경우 z
}
