/*
 * Holds one integer per camera animation event, read from the "data" array of a JSON tree.
 */
using System;
using LitJson;

namespace seltanex.BattleAnimation
{
    public class cCameraAnimationData
    {
        public enum EAnimationType
        {
            BattleStart = 0,
            SetBuff,
            FocusCamera,
            BattleWin,
            BattleLose,
            BossSceneStart,
            BossAppear,
            BossReAppear,
            BattleEnd,

            Count,
        }

        /// <summary>
        /// Nine slots indexed by EAnimationType. A value of -1 marks an event with no entry.
        /// </summary>
        public int[] data;

        public cCameraAnimationData()
        {
            data = new int[(int)EAnimationType.Count];

            for (int i = 0; i < data.Length; ++i)
            {
                data[i] = -1;
            }
        }

        public static cCameraAnimationData GetWithJsonData(LitJson.JsonData json_data)
        {
            cCameraAnimationData result = new cCameraAnimationData();

            JsonData animation_data = json_data["data"];

            // Copies only as many entries as both sides have. For example, 5 JSON entries fill
            // slots 0 to 4 and leave 5 to 8 at -1, and any extra JSON entries are ignored.
            int count = UnityEngine.Mathf.Min(result.data.Length, animation_data.Count);
            for (int i = 0; i < count; ++i)
            {
                result.data[i] = (int)animation_data[i];
            }

            return result;
        }
    }
}
