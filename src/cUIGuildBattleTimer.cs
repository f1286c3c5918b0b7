/*
 * Each frame, shows the guild battle time left as minutes and seconds plus hundredths, counting
 * down from a configured limit and stopping at zero.
 */
using UnityEngine;

public class cUIGuildBattleTimer : MonoBehaviour
{
	public UIImageFont MainTime;
	public UIImageFont MilliSecond;

	// Update is called once per frame
	void LateUpdate ()
	{
		float remainTime = Mathf.Max(0, cDataUtil.GetConstant("guildbattle_limit_time") - cBattleTimer.ElapseTime);

		int t = (int)remainTime;
		// Splits the time into parts, for example 75.456 gives t 75, ms 45, min 1 and sec 15.
		int ms = (int)((remainTime - t) * 100);
		int min = t / 60;
		int sec = t - (min * 60);

		// Minutes and seconds are each padded to two digits and joined with "c" between them.
		this.MainTime.number = LocalDefine.GetConcatString(min.ToString("00"), "c", sec.ToString("00"));
		this.MilliSecond.number = ms.ToString("00");
	}
}
