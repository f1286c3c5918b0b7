/*
 * Keeps shop rows keyed by shop_info_no. Add refuses duplicates, Get throws on an unknown number,
 * and Format discards all rows.
 */
using System.Collections.Generic;

public class DataShop
{
    public Dictionary<int, DataFormShop> list = new Dictionary<int, DataFormShop>();

    public bool Add(DataFormShop form)
    {
        if (this.list.ContainsKey(form.shop_info_no))
        {
            return false;
        }
        this.list.Add(form.shop_info_no, form);
        return true;
    }

    public DataFormShop Get(int infoNo)
    {
        return this.list[infoNo];
    }

    public void Format()
    {
        this.list = new Dictionary<int, DataFormShop>();
    }
}
