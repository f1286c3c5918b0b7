// The camera script chosen for each battle moment (start, win, lose, boss...); the camera_animation_data.txt file.
using LitJson;

namespace seltanex.BattleAnimation
{
    public class cCameraAnimationExportData
    {
        public cCameraAnimationData data = new cCameraAnimationData();

        public static cCameraAnimationExportData GetWithJsonData(JsonData json_data)
        {
            cCameraAnimationExportData result = new cCameraAnimationExportData();
            result.data = cCameraAnimationData.GetWithJsonData(json_data["data"]);
            return result;
        }
    }
}
