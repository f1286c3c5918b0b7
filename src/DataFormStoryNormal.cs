/*
 * Field-only record for a story_normal_info_no entry, adding hero, emoticon and shake fields;
 * sound_play starts null.
 */
using UnityEngine;

public class DataFormStoryNormal : IDataForm
{
	public int story_normal_info_no;
	public int story_no;
	public int list_index;
	public int align;
	public int animation;
	public int hero_info_no;
	public string name;
	public int talk_color;
	public int talk_speed;
	public string emoticon_type;
	public float emoticon_delay_time;
	public int bg_alpha;
	public int bg_color;
	public string bg_image_name;
	public int hero_rotation;
	public int hero_size;
	public int[] sound_play;
	public int sound_loop;
	public int start_delay;
	
	/// <summary>
	/// Shake offsets are floats, but shake_time is an int.
	/// </summary>
	public float shake_x;
	public float shake_y;
	public int shake_time;
	
	/// <summary>
	/// talk starts as three empty strings, never null unless reassigned.
	/// </summary>
	public string[] talk = new string[3] {"", "", ""};
}
