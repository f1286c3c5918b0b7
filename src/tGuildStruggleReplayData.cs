/*
 * Holds the server's replay payload for a struggle battle and reads a version number out of its
 * compressed sequence.
 */
using UnityEngine;
using LitJson;

public class tGuildStruggleReplayData
{
    public int random_seed;
    public string sequence;
    public string attacker_replay_info;
    public string defender_replay_info;

    public float replay_version
    {
        // Decompresses and parses sequence on every read; a null sequence or a missing version key
        // yields 1.0.
        get
        {
            if (sequence == null)
                return 1.0f;

            float version = 1.0f;
            var play_data = LitJson.JsonMapper.ToObject(LocalDefine.DeCompressString(sequence));
            if (play_data.ContainKey("version"))
                version = (float)Util.ParseDouble(play_data["version"]);

            return version;
        }
    }

    public void Build(JsonData data)
    {
        random_seed = (int)data["random_seed"];
        sequence = (string)data["sequence"];
        attacker_replay_info = (string)data["attacker_replay_info"];
        defender_replay_info = (string)data["defender_replay_info"];
    }
}
