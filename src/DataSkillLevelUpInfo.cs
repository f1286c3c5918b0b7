/*
 * Stores skill level-up rows keyed by their level_info value, and a lookup by level returns null
 * when the level is missing. ToList copies the rows into a new list in dictionary enumeration
 * order without sorting. Format discards every row.
 */
using System.Collections.Generic;

public class DataSkillLevelUpInfo
{
    private Dictionary<int, DataFormSkillLevelUpInfo> list = new Dictionary<int, DataFormSkillLevelUpInfo>();

    public bool Add(DataFormSkillLevelUpInfo form)
    {
        if (this.list.ContainsKey(form.level_info))
        {
            return false;
        }
        this.list.Add(form.level_info, form);
        return true;
    }

    /// <summary>
    /// The level argument is matched against level_info, the key Add stored each row under.
    /// </summary>
    public DataFormSkillLevelUpInfo Get(int level)
    {
        if (!this.list.ContainsKey(level))
        {
            return null;
        }
        return this.list[level];
    }

    public void Format()
    {
        this.list = new Dictionary<int, DataFormSkillLevelUpInfo>();
    }

    public List<DataFormSkillLevelUpInfo> ToList()
    {
        List<DataFormSkillLevelUpInfo> list = new List<DataFormSkillLevelUpInfo>();
        using (Dictionary<int, DataFormSkillLevelUpInfo>.Enumerator enumerator = this.list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, DataFormSkillLevelUpInfo> current = enumerator.Current;
                list.Add(current.Value);
            }
        }
        return list;
    }
}
