/*
 * Reads animation_event rows into DataFormAnimationEvent objects. Each row holds an animation
 * number, an animation name, a frame time and a function name, followed by name/value pairs that
 * fill the form's param collection. In each value, .mp3 is replaced by .ogg before it is stored.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// animation event 디비 로더
/// </summary>
public class DBReaderAnimationEvent : DBReader<DataAnimationEvent>
{
    public DBReaderAnimationEvent(DataAnimationEvent data) : base(data) { }

    public override string file_name { get { return "animation_event"; } }

    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    /// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
    {
        // At least five columns are needed because column 4 holds the first event name, and a row
        // may be longer by any number of pairs.
        if (arr.Length < 5)
		{
			ShowLengthError(arr);
			return false;
		}

        var format = new DataFormAnimationEvent();
        format.animation_info_no = int.Parse(arr[0]);
        format.animation_name = arr[1];
        format.frame = float.Parse(arr[2], System.Globalization.CultureInfo.InvariantCulture);
        format.function = arr[3];
        
        // A row whose first event name is empty is dropped without adding a form.
        if (string.IsNullOrEmpty(arr[4]))
        {
            return false;
        }
        
        // event name, param
        for (int i = 4; i < arr.Length; i += 2)
        {
            if (i + 1 >= arr.Length)
            {
                break;
            }

            // An empty name ends the list, so any columns after it are not read.
            if (string.IsNullOrEmpty(arr[i]))
            {
                break;
            }

            // Only the value is renamed, for example hit.mp3 becomes hit.ogg; the name is stored
            // as read.
            format.param.Add(arr[i], arr[i + 1].Replace(".mp3", ".ogg"));
        }
        return mData.Add(format);
    }

    /// <summary>
    /// 사운드 설정
    /// </summary>
    /// <param name="animation_name"></param>
    /// <param name="function"></param>
    /// <param name="table"></param>
    private void SetEffect(string animation_name, string function, Hashtable table)
    {
        switch (animation_name)
        {
            case "normal_atk":
                break;

            case "critical_atk":
                break;

            case "dead":
                break;

            case "evade":
                break;

            case "hit":
                break;

            case "idle":
                break;

            case "run":
                break;

            case "skill1":
                break;

            case "skill2":
                break;

            case "tired":
                break;

            case "victory":
                break;
        }
    }
}
