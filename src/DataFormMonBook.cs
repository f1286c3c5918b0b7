/*
 * Monster-book group row with a reward target and up to five hero numbers. IsNew reports a group
 * whose reward is not yet received while every listed hero has this book entry, checked through
 * cDataUtil.GetDataFormHero.
 */
#region using
#endregion


public class DataFormMonBook : IDataForm
{
    public int groupInfoNo;
    public int heroCount;

    public int target_type;
    public int target_info_no;
    public int target_cnt;

    public string icon_name;

    public int comboskill_info_no;
    public int[] heroInfoNos = new int[5];
    public bool isRecivedItem;
    public int sort_no; //순서 조정

    /// <summary>
    /// True only when isRecivedItem is false and AllHaveMonbook passes; once the reward is marked
    /// received, the answer is always false.
    /// </summary>
    public bool IsNew()
    {
        if (!isRecivedItem)
        {
            if (AllHaveMonbook())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Walks the first heroCount entries of heroInfoNos and stops at the first missing hero row or
    /// false isHave4MonBook. A heroCount of zero returns true. heroCount must not exceed
    /// heroInfoNos.Length, or indexing throws.
    /// </summary>
    private bool AllHaveMonbook()
    {
        for(int i = 0; i < heroCount; i++)
        {
            var heroInfo = cDataUtil.GetDataFormHero(heroInfoNos[i]);

            if (heroInfo == null)
            {
                return false;
            }

            if (heroInfo.isHave4MonBook == false)
            {
                return false;
            }
        }

        return true;
    }
}
