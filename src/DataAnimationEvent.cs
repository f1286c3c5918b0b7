/*
 * Indexes animation events in two tiers: DataAnimationEvent maps an animation info number to a
 * cDataAnimation, which groups event records by animation name in the order they were added. Add
 * on the outer table creates the per-number container the first time a number appears and then
 * delegates to it, so duplicate events are kept rather than rejected. Lookups by name return empty
 * arrays instead of null, and GetFinishFrame derives an animation's end frame from its events.
 */
using System.Collections.Generic;

/** 
 * @brief アニメイベントデータ
*/
public class DataAnimationEvent
{
    private Dictionary<int, cDataAnimation> list = new Dictionary<int, cDataAnimation>();

    public DataAnimationEvent()
    {
    }

    #region APIメソッド
    /** 
	 * @brief アニメションイベント情報を登録する
     * @@param form アニメションイベント情報
     * @return 登録に成功したか
	*/
    public bool Add(DataFormAnimationEvent form)
    {
        cDataAnimation data = null;
        // TryGetValue finds or misses the container in one lookup; a miss creates and stores a new
        // one before delegating.
        if (!list.TryGetValue(form.animation_info_no, out data))
        {
            data = new cDataAnimation();
            list.Add(form.animation_info_no, data);
        }
        return data.Add(form);
    }

    /// <summary>
    /// 取得
    /// </summary>
    /// <returns></returns>
    public cDataAnimation Get(int animationInfoNo)
    {
        if (!list.ContainsKey(animationInfoNo))
        {
            return null;
        }
        return list[animationInfoNo];
    }

    /// <summary>
    /// 取得
    /// </summary>
    /// <returns></returns>
    public DataFormAnimationEvent[] Get(int animationInfoNo, string animation_name)
    {
        // A missing info number and a missing name both yield an empty array, so callers can loop
        // without a null check.
        cDataAnimation data = Get(animationInfoNo);
        if (data == null)
        {
            return new DataFormAnimationEvent[0];
        }
        return data.Get(animation_name);
    }
    #endregion

    #region IZenreroData

    // リストのリセット
    public void Format()
    {
        list = new Dictionary<int, cDataAnimation>();
    }
    #endregion
}

/// <summary>
/// Holds one info number's events as a list per animation name.
/// </summary>
public class cDataAnimation
{
    private Dictionary<string, List<DataFormAnimationEvent>> list = new Dictionary<string, List<DataFormAnimationEvent>>();

    public cDataAnimation()
    {
    }

    /// <summary>
    /// アニメーションイベント情報を登録する
    /// </summary>
    /// <param name="form"></param>
    /// <returns></returns>
    public bool Add(DataFormAnimationEvent form)
    {
        List<DataFormAnimationEvent> group = null;

        if (!list.TryGetValue(form.animation_name, out group))
        {
            group = new List<DataFormAnimationEvent>();
            list.Add(form.animation_name, group);
        }

        // Every form is appended, so the same event added twice appears twice.
        group.Add(form);
        return true;
    }

    /// <summary>
    /// アニメーションキーワード取得
    /// </summary>
    /// <returns></returns>
    public string[] GetAnimationKeys()
    {
        List<string> animationList = new List<string>();

        foreach(KeyValuePair<string,List<DataFormAnimationEvent>> list_item in list)
        {
            animationList.Add(list_item.Key);
        }

        // Key order follows the dictionary's enumeration, which is not guaranteed to match
        // insertion order.
        return animationList.ToArray();
    }

    /// <summary>
    /// 取得
    /// </summary>
    /// <returns></returns>
    public DataFormAnimationEvent[] Get(string animation_name)
    {
        if (!list.ContainsKey(animation_name))
        {
            return new DataFormAnimationEvent[0];
        }
        // ToArray hands the caller a new array, so changing it does not alter the stored list.
        return list[animation_name].ToArray();
    }

    /// <summary>
    /// アニメーション終了時のフレームを返す
    /// </summary>
    /// <returns></returns>
    public float GetFinishFrame(string animation_name)
    {
        if (!list.ContainsKey(animation_name))
        {
            // An unknown name falls back to 30 frames.
            return 30.0f;
        }

        DataFormAnimationEvent[] data_list = list[animation_name].ToArray();

        float max_frame = 0.0f;
        for (int i = 0; i < data_list.Length; i++)
        {
            // The first event whose function is "Finish" decides the result at once, even if later
            // events have larger frames; otherwise the largest frame wins. Example: frames 10, 25
            // (Finish), 40 give 25, and without a Finish they give 40.
            if ( data_list[i].function == "Finish" )
            {
                return data_list[i].frame;
            }
            if (max_frame < data_list[i].frame)
            { 
                max_frame = data_list[i].frame;
            }
        }

        return max_frame;
    }
}
