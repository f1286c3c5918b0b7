// One numbered battle camera script: its steps, each started on its own frame.
using System.Collections.Generic;
using LitJson;

namespace seltanex.BattleAnimation
{
    /// <summary>
    /// Builds one script from JSON. The id comes from "id", and each element of "list" becomes a
    /// step through cBattleAnimationDataBase.GetWithJsonData. Steps are appended in array order, so
    /// they keep the order the data gives them.
    /// </summary>
    public class cBattleAnimationReferenceData
    {
        public int id;
        public List<cBattleAnimationDataBase> list = new List<cBattleAnimationDataBase>();

        public static cBattleAnimationReferenceData GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationReferenceData result = new cBattleAnimationReferenceData();
            result.id = (int)json_data["id"];

            JsonData list_data = json_data["list"];
            for (int i = 0; i < list_data.Count; ++i)
            {
                result.list.Add(cBattleAnimationDataBase.GetWithJsonData(list_data[i]));
            }

            return result;
        }
    }
}
