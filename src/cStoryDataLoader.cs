/*
 * Turns story table rows into dialog data objects. LoadStoryGroup builds one cStoryGroupData, and
 * LoadStoryData dispatches by select type to one of three loaders that wrap each row of the
 * normal, letter or narration table. Every lookup picks the tutorial or event table from
 * GameData.Instance by story type, and any other type or an empty result yields null. ActorPreload
 * takes a loaded array and loads the hero actor for each normal entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class cStoryDataLoader
{
    //Type 1 : Tutorial
    //Type 99 : Event
    public const int STORY_TUTORIAL = 1;
    public const int STORY_EVENT = 99;

    public static cStoryDialogData.cStoryGroupData LoadStoryGroup(int story_type, int group_no)
    {
        cStoryDialogData.cStoryGroupData dialog_group_data = null;

        List<DataFormStoryGroup> group_data = null;
        if (story_type == STORY_TUTORIAL)
        {
            // The rows come from whatever ToList returns for the group number; the event branch
            // does the same against the event table.
            group_data = GameData.Instance.mStoryGroupTuto.ToList(group_no);
        }
        else if (story_type == STORY_EVENT)
        {
            group_data = GameData.Instance.mStoryGroupEvent.ToList(group_no);
        }

        // A null list and an empty list are treated alike: the caller gets null, never a group
        // built from zero rows.
        if (group_data == null || group_data.Count == 0) return dialog_group_data;

        // The group keeps its story type alongside the rows, copied out of the list into an array.
        dialog_group_data = new cStoryDialogData.cStoryGroupData(story_type, group_data.ToArray());
        return dialog_group_data;
    }

    public static cStoryDialogData.cStoryDataBase[] LoadStoryData(int select_type, int story_type, int story_no)
    {
        // 0 maps to normal, 1 to letter and 2 to narration, and any other select type falls
        // through to null. The result is typed as the shared base array, so callers test element
        // types, as ActorPreload does.
        switch (select_type)
        {
            case 0:
                return LoadStoryNormal(story_type, story_no);
            case 1:
                return LoadStoryLetter(story_type, story_no);
            case 2:
                return LoadStoryNarration(story_type, story_no);
        }
        return null;
    }

    static cStoryDialogData.cStoryNormalData[] LoadStoryNormal(int story_type, int story_no)
    {
        cStoryDialogData.cStoryNormalData[] dialog_normal_info = null;

        List<DataFormStoryNormal> normal_data = null;
        if (story_type == STORY_TUTORIAL)
        {
            normal_data = GameData.Instance.mStoryNormalTuto.ToList(story_no);
        }
        else if (story_type == STORY_EVENT)
        {
            normal_data = GameData.Instance.mStoryNormalEvent.ToList(story_no);
        }

        if (normal_data == null || normal_data.Count == 0) return dialog_normal_info;

        // The output array has one wrapper per row in list order, each filled by setData. The
        // letter and narration loaders follow the same pattern against their own tables.
        int count = normal_data.Count;
        dialog_normal_info = new cStoryDialogData.cStoryNormalData[count];

        for(int i = 0; i < count; ++i)
        {
            dialog_normal_info[i] = new cStoryDialogData.cStoryNormalData();
            dialog_normal_info[i].setData(normal_data[i]);
        }
        return dialog_normal_info;
    }

    static cStoryDialogData.cStoryLetterData[] LoadStoryLetter(int story_type, int story_no)
    {
        cStoryDialogData.cStoryLetterData[] dialog_letter_info = null;

        List<DataFormStoryLetter> letter_data = null;
        if (story_type == STORY_TUTORIAL)
        {
            letter_data = GameData.Instance.mStoryLetterTuto.ToList(story_no);
        }
        else if (story_type == STORY_EVENT)
        {
            letter_data = GameData.Instance.mStoryLetterEvent.ToList(story_no);
        }

        if (letter_data == null || letter_data.Count == 0) return dialog_letter_info;

        int count = letter_data.Count;
        dialog_letter_info = new cStoryDialogData.cStoryLetterData[count];

        for (int i = 0; i < count; ++i)
        {
            dialog_letter_info[i] = new cStoryDialogData.cStoryLetterData();
            dialog_letter_info[i].setData(letter_data[i]);
        }

        return dialog_letter_info;
    }

    static cStoryDialogData.cStoryNarrationData[] LoadStoryNarration(int story_type, int story_no)
    {
        cStoryDialogData.cStoryNarrationData[] dialog_narration_info = null;

        List<DataFormStoryNarration> narration_data = null;
        if (story_type == STORY_TUTORIAL)
        {
            narration_data = GameData.Instance.mStoryNarrationTuto.ToList(story_no);
        }
        else if (story_type == STORY_EVENT)
        {
            narration_data = GameData.Instance.mStoryNarrationEvent.ToList(story_no);
        }

        if (narration_data == null || narration_data.Count == 0) return dialog_narration_info;

        int count = narration_data.Count;
        dialog_narration_info = new cStoryDialogData.cStoryNarrationData[count];

        for (int i = 0; i < count; ++i)
        {
            dialog_narration_info[i] = new cStoryDialogData.cStoryNarrationData();
            dialog_narration_info[i].setData(narration_data[i]);
        }
        return dialog_narration_info;
    }

    public static void ActorPreload(cStoryDialogData.cStoryDataBase[] data)
    {
        // A null array from a failed load is accepted and does nothing.
        if (data == null) return;

        // Only normal entries are considered, and letter and narration entries are skipped. A hero
        // number with no form is skipped rather than ending the loop, so one bad entry does not
        // block the rest.
        for (int i = 0; i < data.Length; ++i)
        {
            if (data[i] is cStoryDialogData.cStoryNormalData)
            {
                cStoryDialogData.cStoryNormalData normal_data = data[i] as cStoryDialogData.cStoryNormalData;

                DataFormHero form = cDataUtil.GetDataFormHero(normal_data.hero_info_no);
                
                if (form == null) continue;
                // The boss type passed along is derived from the same hero form, and the last
                // argument is a fixed 0.
                cActorManager.Instance.LoadActorImmediately(form, cHeroInfo.GetBossType(form), 0);
            }
        }
    }

    public static void ActorUnload(cStoryDialogData.cStoryDataBase[] data)
    {
    }
}
