/*
 * Keeps additive info records keyed by additive_info_no: Add stores one record per key, Get
 * returns null for an unknown key, and Format drops every record.
 */
using System.Collections.Generic;

public class DataAdditiveInfo : IZenreroData
{
    private Dictionary<int, DataFormAdditiveInfo> list = new Dictionary<int, DataFormAdditiveInfo>();

    public DataAdditiveInfo()
    {
    }

    #region APIメソッド
    /** 
     * @brief アディテイブ情報を登録する
     * @param form アディテイブ情報
     * @return 登録に成功したか
     */
    public bool Add(DataFormAdditiveInfo form)
    {
        // Returning false leaves the existing record in place rather than overwriting it.
        if (list.ContainsKey(form.additive_info_no))
        {
            return false;
        }
        list.Add(form.additive_info_no, form);
        return true;
    }

    /** 
	 * @brief アディテイブ情報を取得する
	 * @param additive_info_no アディテイブ情報Id
	 * @return アディテイブ情報
	*/
    public DataFormAdditiveInfo Get(int additive_info_no)
    {
        if (!list.ContainsKey(additive_info_no))
        {
            return null;
        }
        return list[additive_info_no];
    }
    #endregion

    #region IZenreroData

    // リストのリセット
    public void Format()
    {
        list = new Dictionary<int, DataFormAdditiveInfo>();
    }
    #endregion
}
