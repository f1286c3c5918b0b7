/*
 * Field-only record for a story_letter_info_no entry under a story_no; sound_play starts null.
 */
using UnityEngine;

public class DataFormStoryLetter : IDataForm
{
	public int story_letter_info_no;
	public int story_no;
	public int list_index;
	public int align;
	public int talk_type;
	public string name;
	public int talk_color;
	public int talk_speed;
	public int bg_alpha;
	public int bg_color;
	public string bg_image_name;
	public int[] sound_play;
	public int sound_loop;
	public int start_delay;
	
	/// <summary>
	/// Unlike sound_play, talk starts as three empty strings, not null.
	/// </summary>
	public string[] talk = new string[3] {"", "", ""};
}
