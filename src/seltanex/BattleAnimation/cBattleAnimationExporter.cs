/*
 * Saves and loads battle animation data as indented JSON text under the export folder, with one
 * file for normal battles and one per boss number. Export serializes with LitJson, indents the
 * text and overwrites the file. Import rebuilds the data through
 * cBattleAnimationExportData.GetWithJsonData, or returns an empty data object when the file does
 * not exist.
 */
using System.IO;
using LitJson;

namespace seltanex.BattleAnimation
{
    public class cBattleAnimationExporter
    {
        private const string DATA_FILE_NAME = "battle_animation_data.txt";

        private const string NORMAL_DATA_PATH = "Assets/ExportFiles/kr/battle_animation/normal_data/battle_animation_data.txt";
        /// <summary>
        /// {0} takes the boss info number, e.g. info_no 12 writes under boss_12.
        /// </summary>
        private const string BOSS_DATA_PATH = "Assets/ExportFiles/kr/battle_animation/boss_{0}/battle_animation_data.txt";

        public cBattleAnimationExporter()
        {
        }

        public static void ExportNormal(cBattleAnimationExportData data)
        {
            string json_string = LitJson.JsonMapper.ToJson(data);
            string json_string_with_indentation = cJsonStringIndentation.GetIndentationString(json_string);

            Export(NORMAL_DATA_PATH, json_string_with_indentation);
        }

        public static void ExportBoss(cBattleAnimationExportData data, int info_no)
        {
            string json_string = LitJson.JsonMapper.ToJson(data);
            string json_string_with_indentation = cJsonStringIndentation.GetIndentationString(json_string);

            Export(string.Format(BOSS_DATA_PATH, info_no), json_string_with_indentation);
        }

        /// <summary>
        /// Any existing file is deleted and missing directories are created first, so the first
        /// export for a new boss number works.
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

        public static cBattleAnimationExportData ImportNormal()
        {
            return Import(NORMAL_DATA_PATH);
        }

        public static cBattleAnimationExportData ImportBoss(int info_no)
        {
            return Import(string.Format(BOSS_DATA_PATH, info_no));
        }

        private static cBattleAnimationExportData Import(string path)
        {
            // A missing file is not treated as an error; callers get a fresh default data object.
            if (File.Exists(path) == false)
            {
                return new cBattleAnimationExportData();
            }

            FileStream file_stream = new FileStream(path, FileMode.Open);
            StreamReader reader = new StreamReader(file_stream);
            string str_json = reader.ReadToEnd();
            reader.Close();
            file_stream.Close();

            // The text is parsed into a generic JsonData tree, which the data class reads field by
            // field.
            LitJson.JsonData json_data = LitJson.JsonMapper.ToObject(str_json);

            return cBattleAnimationExportData.GetWithJsonData(json_data);
        }
    }
}
