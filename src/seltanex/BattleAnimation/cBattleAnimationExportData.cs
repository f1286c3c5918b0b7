// Every battle camera script of one data set (normal or one boss), found by id; the battle_animation_data.txt file.
using System.Collections.Generic;
using LitJson;

namespace seltanex.BattleAnimation
{
    public class cBattleAnimationExportData
    {
        public List<cBattleAnimationReferenceData> list = new List<cBattleAnimationReferenceData>();

        public static cBattleAnimationExportData GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationExportData result = new cBattleAnimationExportData();

            JsonData list_data = json_data["list"];
            for (int i = 0; i < list_data.Count; ++i)
            {
                result.list.Add(cBattleAnimationReferenceData.GetWithJsonData(list_data[i]));
            }

            return result;
        }

        /// <summary>
        /// null when no script has this id.
        /// </summary>
        public cBattleAnimationReferenceData GetWithID(int id)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].id == id)
                {
                    return list[i];
                }
            }

            return null;
        }
    }
}
