/*
 * Checks two readers without a running game: the constant table read from a db bundle folder
 * written to a temp path, and a battle history list whose compressed sequence gives its version
 * and reaches the global simulate report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class GameDataLoadTests
{
    [Fact]
    public void ConstantTableIsReadFromTheDbBundle()
    {
        string folder = Path.Combine(Path.GetTempPath(), "db-" + Path.GetRandomFileName());
        // This is the same layout that LoadTables in BattleTests builds: the files sit under
        // ASSET_FILE_DIR plus the bundle's name, inside the bundle folder.
        string dir = Path.Combine(folder, AssetBundleDefine.ASSET_FILE_DIR + "db");
        Directory.CreateDirectory(dir);
        // The one-column row, the blank row and the repeated key are the rows the asserts below
        // expect the reader to skip.
        File.WriteAllText(Path.Combine(dir, "constant.txt"),
            "HERO_MAX_LEVEL|60\r\nONE_COLUMN\r\n\r\nHERO_MAX_LEVEL|70\r\nAP_MAX|120\r\n");

        var loader = new AssetBundleOperation("db", new List<AssetBundle> { AssetBundle.LoadFromFile(folder) });
        var table = new DataConstant();
        Assert.True(new DBReaderConstant(table).Read(loader));

        // The result is 60, not 70, because the first row of a repeated key is kept.
        Assert.Equal(60, table.GetData("HERO_MAX_LEVEL"));
        Assert.Equal(120, table.GetData("AP_MAX"));
        // The two rows kept are HERO_MAX_LEVEL and AP_MAX.
        Assert.Equal(2, table.list.Count);
    }

    [Fact]
    public void ReplayReportCarriesTheSequenceOfTheHistoryJustRead()
    {
        // The sequence is JSON that is compressed and then Base64-encoded, so the version only
        // comes out once it is unpacked.
        string sequence = Convert.ToBase64String(NetUtil.CompressSharpZipLib(Encoding.UTF8.GetBytes("{\"version\":\"1.5\"}")));
        var history = new cBattleHistoryList();
        history.BuildHistoryList(LitJson.JsonMapper.ToObject("{\"history_list\":[{\"random_seed\":7,\"attacker_replay_info\":\"a\",\"defender_replay_info\":\"d\"," +
            "\"attack_user_no\":1,\"attack_user_name\":\"Ann\",\"attack_user_leader_mercenary_info_no\":1001,\"attack_user_level\":3," +
            "\"defense_user_no\":2,\"defense_user_name\":\"Bo\",\"defense_user_leader_mercenary_info_no\":1002,\"defense_user_level\":4," +
            "\"play_time_unix_timestamp\":0,\"result\":1,\"pvp_attack_user_rank\":5,\"pvp_defense_user_rank\":6,\"sequence\":\"" + sequence + "\"}]}"));

        Assert.Equal(1.5f, history.list[0].GetCurrentVersion());
        // Reading the history fills the global simulate report, which ends with the row's
        // sequence.
        Assert.EndsWith(" sequence : " + sequence, GlobalData.Instance.BattleSimulateGASData.GetSimulateData());
    }
}
