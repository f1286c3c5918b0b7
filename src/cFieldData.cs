/*
 * Tracks which stages the player has cleared and answers whether fields and stages are unlocked.
 * AddClearStage records clears in a per-instance dictionary, which FormatClearStage or Format must
 * create first. It also moves two static stage numbers that are shared by every instance. A field
 * opens when the closing stage of its previous field is cleared. A stage opens when all three of
 * its condition slots pass through IsOpen. Static properties map the highest stage to a field and
 * a world, and store the last world and field numbers through cCustomPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cFieldData
{
    /// <summary>
    /// Keys are cleared stage numbers. Only the presence of a key is checked, since the value added
    /// is always true. The dictionary stays null until FormatClearStage or Format runs.
    /// </summary>
    private Dictionary<int, bool> _clearStage;

    public static int mSelectStageNo;

    /// <summary>
    /// Both markers are static and are reset together by Format. mCurrentStageInfoNo follows any
    /// cleared number below 20000, while mHighestStageNo also needs the stage to exist in
    /// GameData.Instance.mStages.
    /// </summary>
    public static int mCurrentStageInfoNo = 10101;
    public static int mHighestStageNo = 10101;

    public cFieldData()
    {
    }

    public void FormatClearStage()
    {
        _clearStage = new Dictionary<int, bool>();
    }

    public void Format()
    {
        _clearStage = new Dictionary<int, bool>();
        mCurrentStageInfoNo = 10101;
        mHighestStageNo = 10101;
    }

    /// <summary>
    /// Needs FormatClearStage or Format first, because ContainsKey on a null dictionary throws.
    /// Achievement updates fire only on the first clear with isMissionClear true, but the markers
    /// below are checked on every call.
    /// </summary>
    public void AddClearStage(int stageInfoNo, bool isMissionClear = true)
    {
        if (!_clearStage.ContainsKey(stageInfoNo))
        {
            _clearStage.Add(stageInfoNo, true);

            if (isMissionClear)
            {
                if (stageInfoNo == 10820)
                {
                    GameData.Instance.mGoogleAchievement.QueryUpdateType(6, 1);
                }
                else if (stageInfoNo == 40016)
                {
                    GameData.Instance.mGoogleAchievement.QueryUpdateType(7, 1);
                }
            }
        }

        // 스테이지 상한 변경
        if (stageInfoNo < 20000 && stageInfoNo > mHighestStageNo && GameData.Instance.mStages.GetStage(stageInfoNo) != null)
        {
            // Example: clearing 10205 while the highest is 10101 moves both markers to 10205.
            // Clearing 40016 changes neither, because it is not below 20000.
            mHighestStageNo = stageInfoNo;
        }

        if (stageInfoNo < 20000 && stageInfoNo > mCurrentStageInfoNo)
        {
            mCurrentStageInfoNo = stageInfoNo;
        }
    }

    /// <summary>
    /// Every stage except the last, in GetStages order, must be cleared, and isGetStars must report
    /// 3 stars per such stage. Example: 6 stages need the first 5 cleared and 15 stars. An empty
    /// list skips the loop and asks for -3 stars.
    /// </summary>
    public bool isFieldAllClear(int field_info_no)
    {
        List<DataFormStage> stages = GameData.Instance.mStages.GetStages(field_info_no);

        for (int j = 0; j < stages.Count - 1; j++)
        {
            if (!this.isStageClear(stages[j].stage_info_no))
            {
                return false;
            }
        }

        return isGetStars(field_info_no, ((stages.Count - 1) * 3));
    }

    public bool IsOpenField(int field_info_no, bool isExcludeSecret = true)
    {
        DataFormField field = GameData.Instance.mField.Get(field_info_no);
        if (field == null)
        {
            return false;
        }

        return IsOpenField(field, isExcludeSecret);
    }

    public bool IsOpenFieldByWorldNo(int world_no, bool is_exclude_secret = true)
    {
        DataFormField field = GameData.Instance.mField.GetByWorldNo(world_no);
        if (field == null)
        {
            return false;
        }

        return IsOpenField(field, is_exclude_secret);
    }

    public bool IsOpenField(DataFormField field, bool isExcludeSecret = true)
    {
        // A result of 0 from getLastStageInfoNo reads as cleared, so the field counts as open.
        return isStageClear(getLastStageInfoNo(field.prev_field_info_no, isExcludeSecret));
    }

    /// <summary>
    /// Returns the first stage whose next_field_info_no differs from field_info_no. Returns 0 when
    /// the list is empty or every stage points back to the same field.
    /// </summary>
    private int getLastStageInfoNo(int field_info_no, bool isExcludeSecret)
    {
        List<DataFormStage> stages;
        if (isExcludeSecret)
        {
            stages = GameData.Instance.mStages.GetStagesExcludeSecret(field_info_no);
        }
        else
        {
            stages = GameData.Instance.mStages.GetStages(field_info_no);
        }


        for (int j = 0; j < stages.Count; j++)
        {
            if (stages[j].next_field_info_no != field_info_no)
            {
                return stages[j].stage_info_no;
            }
        }

        return 0;
    }

    //스테이지 오픈 조건
    public enum EStageOpenCondition
    { 
        StageClear = 1, 
        MissionComplete, 
        Level,
        GetStars,
    }

    //해당 스테이지 오픈 여부
    public bool IsOpenStage(DataFormStage stage)
    {
        if (stage == null)
            return true;

        // Every slot must pass. The loop stops at the first failing slot, and a slot of type 0
        // passes.
        bool isOpen = true;
        var open_types = new[] { stage.open_type1, stage.open_type2, stage.open_type3 };
        var open_values = new[] { stage.open_value1, stage.open_value2, stage.open_value3 };

        for (int i = 0; i < open_types.Length; i++)
        {
            isOpen = IsOpen(stage, open_types[i], open_values[i]);

            if (!isOpen)
                break;
        }    
        return isOpen;
    }

    /// <summary>
    /// Types outside the enum fall to default and pass. GetStars counts stars in the stage's own
    /// field and takes open_value as the minimum.
    /// </summary>
    private bool IsOpen(DataFormStage stage, int open_type, int open_value)
    {
        if (open_type == 0)
            return true;

        switch ((EStageOpenCondition)open_type)
        {
            case EStageOpenCondition.StageClear:            // 스테이지 클리어
                return isStageClear(open_value);

            case EStageOpenCondition.MissionComplete:       // 특정 미션 완료
                return isMissionComplete(open_value);

            case EStageOpenCondition.Level:                 // 특정 레벨 이상 달성
                return isLevel(open_value);

            case EStageOpenCondition.GetStars:              // 별 n개 이상 획득
                return isGetStars(stage.field_info_no, open_value);

            default:
                return true;
        }
    }


    /// <summary>
    /// Stage 0 means no requirement and counts as cleared. Before the dictionary exists, every
    /// other number reads as not cleared.
    /// </summary>
    public bool isStageClear(int stage_info_no)
    {
        if (stage_info_no == 0)
            return true;

        if (_clearStage == null)
            return false;

        if (!_clearStage.ContainsKey(stage_info_no))
            return false;

        return true;
    }

    /// <summary>
    /// Example: best stars of 3, 2 and 3 sum to 8, which meets a condition of 8 but not 9.
    /// </summary>
    public bool isGetStars(int field_info_no, int stars_condition)
    {
        List<DataFormStage> stages = GameData.Instance.mStages.GetStagesWithoutSecret(field_info_no);
        int star_cnt = 0;
        for (int i = 0; i < stages.Count; i++)
        {
            star_cnt += stages[i].bestStarCnt;
        }
        return star_cnt >= stars_condition;
    }

    //해당 스테이지의 필요 스테이지 배열 가져오기 (필드 진행중 다음 스테이지는 예외처리.)
    public int[] GetPrevStageInfoNoArray(DataFormStage stage)
    {
        // Keeps only the open_value of slots whose type is 1 (StageClear).
        List<int> prev_stage = new List<int>();

        var open_types = new[] { stage.open_type1, stage.open_type2, stage.open_type3 };
        var open_values = new[] { stage.open_value1, stage.open_value2, stage.open_value3 };
        for (int i = 0; i < open_types.Length; i++)
        {
            if (open_types[i] == 1)
            {
                prev_stage.Add(open_values[i]);
            }
        }

        return prev_stage.ToArray();
    }

    private bool isMissionComplete(int missionNo)
    {
        return false;
    }

    private bool isLevel(int level)
    {
        return false;
    }

    public static int HighestWorldNo
    {
        get
        {
            DataFormField field = GameData.Instance.mField.Get(HighestFieldNo);
            if (field == null)
            {
                return -1;
            }

            return field.worldNo;
        }
    }

    /// <summary>
    /// Falls back to field 101 when mHighestStageNo is missing from the stage table. HighestWorldNo
    /// returns -1 when that field is missing from the field table.
    /// </summary>
    public static int HighestFieldNo
    {
        get
        {
            DataFormStage stage = GameData.Instance.mStages.GetStage(mHighestStageNo);
            if (stage == null)
            {
                return 101;
            }

            return stage.field_info_no;
        }
    }

    public static int lastWorldNo
    {
        get
        {
            int wno = cCustomPrefs.GetInt(PlayerPrefsString.GetLastWorldMap(), 0);
            // A stored 0, which is also the default for an absent key, maps to world 1.
            return wno == 0 ? 1 : wno;
        }

        set
        {
            cCustomPrefs.SetInt(PlayerPrefsString.GetLastWorldMap(), value, true);
        }
    }

    public static int lastFieldNo
    {
        get
        {
            int fno = cCustomPrefs.GetInt(PlayerPrefsString.GetLastField(), 0);
            if(fno == 0)
            {
                // With no stored field, this uses the smallest fieldInfoNo in the last world.
                return getFirstFieldByWorld(lastWorldNo);
            }
            else
            {
                return fno;
            }
        }

        set
        {
            cCustomPrefs.SetInt(PlayerPrefsString.GetLastField(), value, true);
        }
    }


    private static int getFirstFieldByWorld(int worldNo)
    {
        DataFormField[] fields = GameData.Instance.mField.GetWithWorldNo(worldNo);

        // If the world has no fields, Int32.MaxValue comes back unchanged.
        int first_field_no = System.Int32.MaxValue;

        for (int i = 0; i < fields.Length; i++)
        {
            if(fields[i].fieldInfoNo < first_field_no)
            {
                first_field_no = fields[i].fieldInfoNo;
            }
        }

        return first_field_no;
    }
}
