/*
 * Holds socket rows keyed by socket_info_no. Rows can be looked up by number, or by an enchant
 * type plus a sort number, and the whole table can be copied out as a list. Format discards every
 * row.
 */
using System.Collections.Generic;

public class DataSocketInfo
{
    /// <summary>
    /// Numbering starts at 1, so Costume_Enchant is 2. GetByEnchantType compares these integer
    /// values with each row's enchant_type.
    /// </summary>
    public enum EEnchantType
    {
        Socket_Drill = 1,
        Costume_Enchant
    }

    public Dictionary<int, DataFormSocketInfo> list = new Dictionary<int, DataFormSocketInfo>();

    public bool Add(DataFormSocketInfo form)
    {
        if (this.list.ContainsKey(form.socket_info_no))
        {
            return false;
        }
        this.list.Add(form.socket_info_no, form);
        return true;
    }

    public DataFormSocketInfo Get(int socket_info_no)
    {
        if (!this.list.ContainsKey(socket_info_no))
        {
            return null;
        }
        return this.list[socket_info_no];
    }

    /// <summary>
    /// Returns the first enumerated row whose enchant type and sort number both match, or null when
    /// none does. If several rows share both values, which one is returned depends on dictionary
    /// enumeration order.
    /// </summary>
    public DataFormSocketInfo GetByEnchantType(DataSocketInfo.EEnchantType enchant_type, int sort_no)
    {
        using (Dictionary<int, DataFormSocketInfo>.Enumerator enumerator = this.list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, DataFormSocketInfo> current = enumerator.Current;
                if (current.Value.enchant_type == (int)enchant_type)
                {
                    if (current.Value.sort_no == sort_no)
                    {
                        return current.Value;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The list is new and unsorted on each call but holds the same row objects as the dictionary.
    /// </summary>
    public List<DataFormSocketInfo> ToList()
    {
        List<DataFormSocketInfo> list = new List<DataFormSocketInfo>();
        using (Dictionary<int, DataFormSocketInfo>.Enumerator enumerator = this.list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, DataFormSocketInfo> current = enumerator.Current;
                list.Add(current.Value);
            }
        }
        return list;
    }

    public void Format()
    {
        this.list = new Dictionary<int, DataFormSocketInfo>();
    }
}
