/*
 * Saves and loads camera animation data as indented JSON, either in the normal-battle folder or in
 * a per-boss folder. Export serializes with LitJson, indents the text and replaces the file.
 * Import rebuilds the data through cCameraAnimationExportData.GetWithJsonData, or returns a new
 * empty object when no file exists.
 */
using System.IO;
using LitJson;

namespace seltanex.BattleAnimation
{
    public class cCameraAnimationExporter
    {
        private const string DATA_FILE_NAME = "camera_animation_data.txt";

        private const string NORMAL_DATA_PATH = "Assets/ExportFiles/kr/battle_animation/normal_data/camera_animation_data.txt";
        /// <summary>
        /// {0} is filled with info_no, so boss 7 reads and writes boss_7/camera_animation_data.txt.
        /// </summary>
        private const string BOSS_DATA_PATH = "Assets/ExportFiles/kr/battle_animation/boss_{0}/camera_animation_data.txt";

        public cCameraAnimationExporter()
        {
        }

        public static void ExportNormal(cCameraAnimationExportData data)
        {
            // Normal and boss exports run the same steps; only the path differs.
            string json_string = LitJson.JsonMapper.ToJson(data);
            string json_string_with_indentation = cJsonStringIndentation.GetIndentationString(json_string);

            Export(NORMAL_DATA_PATH, json_string_with_indentation);
        }

        public static void ExportBoss(cCameraAnimationExportData data, int info_no)
        {
            string json_string = LitJson.JsonMapper.ToJson(data);
            string json_string_with_indentation = cJsonStringIndentation.GetIndentationString(json_string);

            Export(string.Format(BOSS_DATA_PATH, info_no), json_string_with_indentation);
        }

        /// <summary>
        /// The old file is deleted and missing directories are created before writing, so exporting
        /// for a new boss needs no prepared folder.
        /// </summary>
        private static void Export(string path, string data)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            FileStream file_stream = new FileStream(path, FileMode.Create);
            StreamWriter writer = new StreamWriter(file_stream);

            writer.Write(data);

            writer.Close();
            file_stream.Close();
        }

        public static cCameraAnimationExportData ImportNormal()
        {
            return Import(NORMAL_DATA_PATH);
        }

        public static cCameraAnimationExportData ImportBoss(int info_no)
        {
            return Import(string.Format(BOSS_DATA_PATH, info_no));
        }

        private static cCameraAnimationExportData Import(string path)
        {
            // A missing file yields default data rather than an error.
            if (File.Exists(path) == false)
            {
                return new cCameraAnimationExportData();
            }

            FileStream file_stream = new FileStream(path, FileMode.Open);
            StreamReader reader = new StreamReader(file_stream);
            string str_json = reader.ReadToEnd();
            reader.Close();
            file_stream.Close();

            // The text becomes a JsonData tree, which the data class walks itself.
            LitJson.JsonData json_data = LitJson.JsonMapper.ToObject(str_json);

            return cCameraAnimationExportData.GetWithJsonData(json_data);
        }
    }
}
