/*
 * Stores stage rows keyed by stage_info_no and answers stage queries: all stages, one field's
 * stages with or without secret stages, and the next non-secret stage. Most list queries sort by
 * stage_info_no ascending, but the two secret-excluding ones keep enumeration order. The
 * navigation view checks field data from GameData, the nether-open flag in GlobalData and
 * MetaData.SpecialFieldDataList to choose which stages to show. Two reset methods clear per-stage
 * progress counters in place, while Format drops all rows.
 */
using System;
using System.Collections.Generic;

public class DataStage
{
    private Dictionary<int, DataFormStage> list = new Dictionary<int, DataFormStage>();

    public bool Add(DataFormStage form)
    {
        if (this.list.ContainsKey(form.stage_info_no))
        {
            return false;
        }
        this.list.Add(form.stage_info_no, form);
        return true;
    }

    public DataFormStage GetStage(int stage_info_no)
    {
        if (!this.list.ContainsKey(stage_info_no))
        {
            return null;
        }
        return this.list[stage_info_no];
    }

    /// <summary>
    /// Without isNavigation, every stage is returned. With it, a stage is kept only if its field
    /// exists and the field type passes the checks below. Stages whose field is missing or whose
    /// type has no case here are dropped.
    /// </summary>
    public List<DataFormStage> GetAllStages(bool isNavigation = false)
    {
        List<DataFormStage> list = new List<DataFormStage>();
        // Read once before the loop but used only on the navigation path.
        DataField mField = GameData.Instance.mField;
        using (Dictionary<int, DataFormStage>.Enumerator stageEnumerator = this.list.GetEnumerator())
        {
            if (!isNavigation)
            {
                while (stageEnumerator.MoveNext())
                {
                    KeyValuePair<int, DataFormStage> current = stageEnumerator.Current;
                    list.Add(current.Value);
                }
            }
            else
            {
                while (stageEnumerator.MoveNext())
                {
                    KeyValuePair<int, DataFormStage> current = stageEnumerator.Current;
                    int field_info_no = current.Value.field_info_no;
                    DataFormField dataFormField = mField.Get(field_info_no);
                    if (dataFormField == null)
                    {
                        continue;
                    }
                    switch (dataFormField.fieldType)
                    {
                        // Normal and hard fields always show their stages in navigation.
                        case Types.FIELD_TYPE_NORMAL:
                        case Types.FIELD_TYPE_HARD:
                            list.Add(current.Value);
                            break;
                        // Hell stages appear only while GlobalData reports the nether as open.
                        case Types.FIELD_TYPE_HELL_1:
                            if (GlobalData.Instance.HellGateOpen.is_nether_open)
                            {
                                list.Add(current.Value);
                            }
                            break;
                        // Elite stages appear only when their field number appears in
                        // MetaData.SpecialFieldDataList. A null list or null entries simply match
                        // nothing.
                        case Types.FIELD_TYPE_ELITE:
                            if (MetaData.SpecialFieldDataList != null)
                            {
                                int count = MetaData.SpecialFieldDataList.Count;
                                for (int i = 0; i < count; i++)
                                {
                                    if (MetaData.SpecialFieldDataList[i] != null)
                                    {
                                        if (MetaData.SpecialFieldDataList[i].field_info_no == field_info_no)
                                        {
                                            list.Add(current.Value);
                                            // This break leaves only the for loop, so a stage is
                                            // added at most once even if its field is listed
                                            // twice. The break below ends the switch case.
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
        // Both paths end sorted by stage number, ascending.
        list.Sort(new Comparison<DataFormStage>((DataFormStage x, DataFormStage y) =>
            x.stage_info_no.CompareTo(y.stage_info_no)));
        return list;
    }

    /// <summary>
    /// Same as GetAllStages without navigation filtering; it is used by GetNextStage to walk stages
    /// in number order.
    /// </summary>
    public List<DataFormStage> GetAllStagesWithSort()
    {
        List<DataFormStage> list = new List<DataFormStage>();
        using (Dictionary<int, DataFormStage>.Enumerator enumerator = this.list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, DataFormStage> current = enumerator.Current;
                list.Add(current.Value);
            }
        }
        list.Sort(new Comparison<DataFormStage>((DataFormStage x, DataFormStage y) => x.stage_info_no.CompareTo(y.stage_info_no)));
        return list;
    }

    /// <summary>
    /// An unknown field gives an empty list, not null.
    /// </summary>
    public List<DataFormStage> GetStages(int fieldInfoNo)
    {
        List<DataFormStage> list = new List<DataFormStage>();
        using (Dictionary<int, DataFormStage>.Enumerator enumerator = this.list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, DataFormStage> current = enumerator.Current;
                if (current.Value.field_info_no == fieldInfoNo)
                {
                    list.Add(current.Value);
                }
            }
        }
        list.Sort(new Comparison<DataFormStage>((DataFormStage x, DataFormStage y) => x.stage_info_no.CompareTo(y.stage_info_no)));
        return list;
    }

	/// <summary>
	/// Keeps the field's stages that LocalDefine.IsSecretStage rejects. The result stays in
	/// dictionary enumeration order and is not sorted.
	/// </summary>
	public List<DataFormStage> GetStagesExcludeSecret(int fieldInfoNo)
	{
		List<DataFormStage> list = new List<DataFormStage>();
		using (Dictionary<int, DataFormStage>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormStage> current = enumerator.Current;
				if (current.Value.field_info_no == fieldInfoNo)
				{
					if (!LocalDefine.IsSecretStage(current.Value.type))
					{
						list.Add(current.Value);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Applies the same filter as GetStagesExcludeSecret, with the same unsorted order.
	/// </summary>
	public List<DataFormStage> GetStagesWithoutSecret(int fieldInfoNo)
	{
		List<DataFormStage> list = new List<DataFormStage>();
		using (Dictionary<int, DataFormStage>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormStage> current = enumerator.Current;
				if (current.Value.field_info_no == fieldInfoNo)
				{
					if (!LocalDefine.IsSecretStage(current.Value.type))
					{
						list.Add(current.Value);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Returns true as soon as one stage of the field is secret, and false for a field with no
	/// stages.
	/// </summary>
	public bool IsHaveSecret(int fieldInfoNo)
	{
		using (Dictionary<int, DataFormStage>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormStage> current = enumerator.Current;
				if (current.Value.field_info_no == fieldInfoNo)
				{
					if (LocalDefine.IsSecretStage(current.Value.type))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public List<DataFormStage> GetStagesWithSort(int fieldInfoNo)
	{
		// GetStages already returns ascending stage numbers, so the result has the same order as
		// GetStages.
		List<DataFormStage> stages = this.GetStages(fieldInfoNo);
		stages.Sort(new Comparison<DataFormStage>((DataFormStage x, DataFormStage y) => x.stage_info_no.CompareTo(y.stage_info_no)));
		return stages;
	}

	/// <summary>
	/// Returns the first non-secret stage numbered above the given one. For example, with stages
	/// 101, 102 (secret) and 103 and stageData 101, it returns 103. It returns null when stageData
	/// is null or no later non-secret stage exists. Only stageData's number is used, so it need not
	/// be in the table.
	/// </summary>
	public DataFormStage GetNextStage(DataFormStage stageData)
	{
		List<DataFormStage> allStagesWithSort = this.GetAllStagesWithSort();
		if (stageData == null)
		{
			return null;
		}
		if (allStagesWithSort == null)
		{
			return null;
		}
		DataFormStage result = null;
		for (int i = 0; i < allStagesWithSort.Count; i++)
		{
			if (!LocalDefine.IsSecretStage(allStagesWithSort[i].type))
			{
				if (allStagesWithSort[i].stage_info_no > stageData.stage_info_no)
				{
					result = allStagesWithSort[i];
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Zeroes bestStarCnt on every row in place. The rows stay loaded and clearCnt is untouched.
	/// </summary>
	public void FormatToBestStarCnt()
	{
		using (Dictionary<int, DataFormStage>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormStage> current = enumerator.Current;
				current.Value.bestStarCnt = 0;
			}
		}
	}

	/// <summary>
	/// Zeroes both bestStarCnt and clearCnt for one field's stages, in place; rows of other fields
	/// keep their values.
	/// </summary>
	public void FormatToBestStarAndClearCntByFieldInfoNo(int field_info_no)
	{
		using (Dictionary<int, DataFormStage>.Enumerator enumerator = this.list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, DataFormStage> current = enumerator.Current;
				if (current.Value.field_info_no == field_info_no)
				{
					current.Value.bestStarCnt = 0;
					current.Value.clearCnt = 0;
				}
			}
		}
	}

	/// <summary>
	/// Replaces the dictionary, so all rows and their counters go, unlike the reset methods above,
	/// which keep the rows.
	/// </summary>
	public void Format()
	{
		this.list = new Dictionary<int, DataFormStage>();
	}
}
