/*
 * Draws one alarm row with an "on" and an "off" toggle tied to one bit of the shared cGameOption
 * push mask. SetData stores the bit and the owning popup, then selects the matching toggle without
 * firing callbacks. VisibleToggle switches sprites and colours between the enabled and greyed
 * looks, and doCheckToggleOn reports a tap back through cGameOption.CheckEachToggle.
 */
using UnityEngine;

public class cGameOptionAlarmProc : MonoBehaviour
{
	public static int TOGGLE_ON = 1;

	public static int TOGGLE_OFF = 0;

	public static bool _dALL_ALARM_CAN = true;

	public static bool _dALL_ALARM_CANNOT = false;

	/// <summary>
	/// Index 0 of each look table is used when the master switch is on, and index 1 when it is off.
	/// </summary>
	private static string[] bg_sprname = new string[]
	{
		"bg_slot_01",
		"bg_slot_03"
	};

	private static string[] mark_sprname = new string[]
	{
		"cs_option_check",
		"cs_option_no_check"
	};

	private static Color[] label_color = new Color[]
	{
		new Color(0.7882353f, 0.8156863f, 0.84313726f, 1f),
		new Color(0.54901963f, 0.54901963f, 0.54901963f)
	};

	private static Color[] title_label_color = new Color[]
	{
		new Color(0.9882353f, 0.69803923f, 0.07450981f, 1f),
		new Color(0.54901963f, 0.54901963f, 0.54901963f, 1f)
	};

	/// <summary>
	/// This field is static, so all rows share one popup reference and the last SetData call sets
	/// it.
	/// </summary>
	[HideInInspector]
	public static cGameOption mMain;

	public UILabel mLblTitle;

	public UIToggle[] mToggle = new UIToggle[2];

	public UISprite[] mSprBackground = new UISprite[2];

	public UILabel[] mLblToggle = new UILabel[2];

	public UISprite[] mSprCheckMark = new UISprite[2];
	private int mToggleStatus;
	private bool mbAllAlarm;
	private int mIndex;

	public void SetData(cGameOption main, int index, int bit_flag, bool bAllAlarm)
	{
		cGameOptionAlarmProc.mMain = main;
		// Toggle 0 means on. For example, bit 8 in mask 123 is set, so toggle 0 is selected; a
		// clear bit selects toggle 1.
		int toggle_index = ((bit_flag & index) == 0) ? 1 : 0;
		this.mIndex = index;
		for (int i = 0; i < this.mToggle.Length; i++)
		{
			this.mToggle[i].value_nocallback = (toggle_index == i);
		}
		this.VisibleToggle(bAllAlarm);
	}

	public void VisibleToggle(bool bShow)
	{
		this.mbAllAlarm = bShow;
		this.mLblTitle.color = cGameOptionAlarmProc.title_label_color[(!bShow) ? 1 : 0];
		for (int i = 0; i < this.mToggle.Length; i++)
		{
			this.mSprBackground[i].spriteName = cGameOptionAlarmProc.bg_sprname[((!bShow) ? 1 : 0)];
			this.mLblToggle[i].color = cGameOptionAlarmProc.label_color[((!bShow) ? 1 : 0)];
			this.mSprCheckMark[i].spriteName = cGameOptionAlarmProc.mark_sprname[((!bShow) ? 1 : 0)];
		}
	}

	public void doCheckToggleOn()
	{
		UIToggle.current.value = true;
		if (UIToggle.current == this.mToggle[0])
		{
			this.mToggleStatus = cGameOptionAlarmProc.TOGGLE_ON;
		}
		else
		{
			this.mToggleStatus = cGameOptionAlarmProc.TOGGLE_OFF;
		}
		cGameOptionAlarmProc.mMain.CheckEachToggle(this.mIndex, this.mToggleStatus);
	}
}
