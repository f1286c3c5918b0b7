/*
 * Holds one opposing player's profile, units and talents parsed from a JSON response, taking the
 * first element of enemy_info as the battle data and its mercenary list.
 */
using LitJson;

public class tGuildStruggleEnemyInfo
{
    public int user_no;
    public int user_level;
    public string nick_name;
    public JsonData mercenary_list;
    public JsonData talent_list;
    public JsonData battle_info_json;

    public void Build(JsonData data)
    {
        // Only user_no and battle_info_json are reset here, so on a reused instance user_level,
        // nick_name and mercenary_list keep earlier values when their keys are absent.
        user_no = 0;
        battle_info_json = new JsonData();
        if (data.ContainKey("user_no"))
            user_no = (int)data["user_no"];

        if (data.ContainKey("user_level"))
            user_level = (int)data["user_level"];

        if (data.ContainKey("nick_name"))
            nick_name = (string)data["nick_name"];

        if (data.ContainKey("enemy_info"))
        {
            var enemy_info = data["enemy_info"];
            if (enemy_info.Count > 0)
            {
                battle_info_json = enemy_info[0];
                if (enemy_info[0].ContainKey("mercenary_list"))
                    mercenary_list = enemy_info[0]["mercenary_list"];
            }
        }

        // talent_list is read without a key check, unlike the fields above, so data is expected to
        // carry it.
        talent_list = data["talent_list"];
    }
}
