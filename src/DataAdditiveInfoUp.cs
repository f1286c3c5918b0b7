/*
 * Stores additive info level-up records in two tiers of dictionaries, first by additive_info_no
 * and then by level. Add creates the inner table on demand and, unlike the other tables, replaces
 * an existing record at the same level, so it always reports success. Get walks both tiers and
 * returns null whenever either key is absent.
 */
using System.Collections.Generic;
/** 
	 * @brief アディテイブ情報Up
	*/
public class DataAdditiveInfoUp : IZenreroData
{
    private Dictionary<int, Dictionary<int, DataFormAdditiveInfoUp>> list = new Dictionary<int, Dictionary<int, DataFormAdditiveInfoUp>>();

    public DataAdditiveInfoUp()
    {
    }

    #region APIメソッド
    /** 
     * @brief アディテイブ情報Upを登録する
     * @param form アディテイブ情報Up
     * @return 登録に成功したか
     */
    public bool Add(DataFormAdditiveInfoUp form)
    {
        Dictionary<int, DataFormAdditiveInfoUp> dict = null;
        if (!list.ContainsKey(form.additive_info_no))
        {
            dict = new Dictionary<int, DataFormAdditiveInfoUp>();
            list.Add(form.additive_info_no, dict);
        }
        else
        {
            dict = list[form.additive_info_no];
            // A null inner table is swapped for a new empty one, removed and re-added under the
            // same key.
            if ( dict == null)
            {
                dict = new Dictionary<int, DataFormAdditiveInfoUp>();
                list.Remove(form.additive_info_no );
                list.Add(form.additive_info_no, dict);
            }
        }

        // Removing first lets a later record for the same level overwrite the earlier one instead
        // of making Add throw.
        if ( dict.ContainsKey( form.level ) )
        {
            dict.Remove( form.level );
        }
        dict.Add(form.level, form);
        return true;
    }

    /** 
     * @brief アディテイブ情報Upを取得する
     * @param additive_info_no アディテイブ情報Up情報Id
     * @param level レベル
     * @return アディテイブ情報
    */
    public DataFormAdditiveInfoUp Get(int additive_info_no, int level)
    {
        if (!list.ContainsKey(additive_info_no))
        {
            return null;
        }
        Dictionary<int, DataFormAdditiveInfoUp> dict = list[additive_info_no];
        // Guards against a null inner table stored under an existing key.
        if (dict == null)
        {
            return null;
        }
        if (!dict.ContainsKey(level))
        {
            return null;
        }
        return dict[level];
    }
    #endregion

    #region IZenreroData

    // リストのリセット
    public void Format()
    {
        list = new Dictionary<int, Dictionary<int, DataFormAdditiveInfoUp>>();
    }
    #endregion
}
