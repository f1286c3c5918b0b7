/*
 * Groups skill-up rows in two layers: an outer dictionary keyed by skillInfoNo, each entry holding
 * a LevelData keyed by skill_level. Add creates a skill's LevelData on first use and passes the
 * row down, so a repeated level for the same skill returns false. The outer methods return
 * fallbacks for an unknown skill (null row, max level 1, zero exp) and otherwise delegate to
 * LevelData.
 */
using System.Collections.Generic;

public class DataSkillUp : IZenreroData
{
    public class LevelData
    {
        private Dictionary<int, DataFormSkillUp> data = new Dictionary<int, DataFormSkillUp>();

        public bool Add(DataFormSkillUp form)
        {
            if (this.data.ContainsKey(form.skill_level))
            {
                return false;
            }
            this.data.Add(form.skill_level, form);
            return true;
        }

        public DataFormSkillUp Get(int level)
        {
            if (!this.data.ContainsKey(level))
            {
                return null;
            }
            return this.data[level];
        }

        /// <summary>
        /// Walks levels 1 to Count and treats the first level whose need_point is -1 as the top
        /// level. If no level has -1, the count is the top. Levels must be numbered 1..Count
        /// without gaps, or the indexer throws. For example, need_point 100, 300, -1 at levels 1–3
        /// gives 3.
        /// </summary>
        public int GetMaxLevel()
        {
            for (int i = 1; i <= this.data.Count; i++)
            {
                if (this.data[i].need_point == -1)
                {
                    return this.data[i].skill_level;
                }
            }
            return this.data.Count;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a level that was not loaded.
        /// </summary>
        public int GetNeedExp(int level)
        {
            return this.data[level].need_point;
        }

        /// <summary>
        /// Uses the level just below the top, because the top level carries the -1 marker. In the
        /// example above it returns 300. A top level of 1 or less has no level below it, so the
        /// result is 0.
        /// </summary>
        public int GetMaxExp()
        {
            int maxLevel = this.GetMaxLevel();
            if (maxLevel <= 1)
            {
                return 0;
            }
            return this.GetNeedExp(maxLevel - 1);
        }
    }

    private Dictionary<int, DataSkillUp.LevelData> list = new Dictionary<int, DataSkillUp.LevelData>();

    public bool Add(DataFormSkillUp form)
    {
        DataSkillUp.LevelData levelData = null;
        if (!this.list.ContainsKey(form.skillInfoNo))
        {
            levelData = new DataSkillUp.LevelData();
            this.list.Add(form.skillInfoNo, levelData);
        }
        else
        {
            levelData = this.list[form.skillInfoNo];
        }
        return levelData.Add(form);
    }

    public DataFormSkillUp Get(int skillInfoNo, int level)
    {
        if (!this.list.ContainsKey(skillInfoNo))
        {
            return null;
        }
        DataSkillUp.LevelData levelData = this.list[skillInfoNo];
        return levelData.Get(level);
    }

    public int GetMaxLevel(int skill_info_no)
    {
        if (!this.list.ContainsKey(skill_info_no))
        {
            return 1;
        }
        DataSkillUp.LevelData levelData = this.list[skill_info_no];
        return levelData.GetMaxLevel();
    }

    /// <summary>
    /// Only an unknown skill yields 0; a known skill asked for an unloaded level throws from
    /// LevelData.GetNeedExp.
    /// </summary>
    public int GetNeedExp(int skill_info_no, int level)
    {
        if (!this.list.ContainsKey(skill_info_no))
        {
            return 0;
        }
        DataSkillUp.LevelData levelData = this.list[skill_info_no];
        return levelData.GetNeedExp(level);
    }

    public int GetMaxExp(int skill_info_no)
    {
        if (!this.list.ContainsKey(skill_info_no))
        {
            return 0;
        }
        DataSkillUp.LevelData levelData = this.list[skill_info_no];
        return levelData.GetMaxExp();
    }

    public void Format()
    {
        this.list = new Dictionary<int, DataSkillUp.LevelData>();
    }
}
