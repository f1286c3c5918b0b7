/*
 * Saves and loads every hero's action sets as indented JSON, either in the normal-battle folder or
 * in a folder per boss number. Export turns the data into LitJson text, indents it and replaces
 * the file. Import returns a new empty list when the file is missing.
 */
using System.IO;
using LitJson;

namespace seltanex.BattleAnimation
{
    public class cCharacterAnimationExporter
    {
        private const string DATA_FILE_NAME = "character_animation_data.txt";

        private const string NORMAL_DATA_PATH = "Assets/ExportFiles/kr/battle_animation/normal_data/character_animation_data.txt";
        /// <summary>
        /// For example, info_no 5 resolves to boss_5/character_animation_data.txt.
        /// </summary>
        private const string BOSS_DATA_PATH = "Assets/ExportFiles/kr/battle_animation/boss_{0}/character_animation_data.txt";

        public cCharacterAnimationExporter()
        {
        }

        public static void ExportNormal(cCharacterAnimationExportData data)
        {
            string json_string = LitJson.JsonMapper.ToJson(data);
            string json_string_with_indentation = cJsonStringIndentation.GetIndentationString(json_string);

            Export(NORMAL_DATA_PATH, json_string_with_indentation);
        }

        public static void ExportBoss(cCharacterAnimationExportData data, int info_no)
        {
            string json_string = LitJson.JsonMapper.ToJson(data);
            string json_string_with_indentation = cJsonStringIndentation.GetIndentationString(json_string);

            Export(string.Format(BOSS_DATA_PATH, info_no), json_string_with_indentation);
        }

        /// <summary>
        /// Removes any existing file and creates missing directories before FileMode.Create opens
        /// the new one.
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

        public static cCharacterAnimationExportData ImportNormal()
        {
            return Import(NORMAL_DATA_PATH);
        }

        public static cCharacterAnimationExportData ImportBoss(int info_no)
        {
            return Import(string.Format(BOSS_DATA_PATH, info_no));
        }

        private static cCharacterAnimationExportData Import(string path)
        {
            // With no file the result has an empty list, and GetDataWithHeroInfoNo then fills in
            // defaults as heroes are looked up.
            if (File.Exists(path) == false)
            {
                return new cCharacterAnimationExportData();
            }

            FileStream file_stream = new FileStream(path, FileMode.Open);
            StreamReader reader = new StreamReader(file_stream);
            string str_json = reader.ReadToEnd();
            reader.Close();
            file_stream.Close();

            // Unlike the other importers, this maps the text straight onto the public fields
            // through LitJson's generic ToObject. cCharacterAnimationData.Init and the JsonData
            // readers are not used on this path.
            return LitJson.JsonMapper.ToObject<cCharacterAnimationExportData>(str_json);
        }
    }
}
