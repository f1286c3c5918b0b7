/*
 * Writes a pipe-separated constant table into a db bundle folder under the temp path, loads it
 * through AssetBundleOperation and checks that DBReaderConstant fills DataConstant with two
 * entries, keeping the first value of the repeated HERO_MAX_LEVEL key and adding nothing for the
 * one-column or blank lines.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameDataLoadTests
{
    [Fact]
    public void ConstantTableIsReadFromTheDbBundle()
    {
        string folder = Path.Combine(Path.GetTempPath(), "db-" + Path.GetRandomFileName());
        string dir = Path.Combine(folder, AssetBundleDefine.ASSET_FILE_DIR + "db");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "constant.txt"),
            "HERO_MAX_LEVEL|60\r\nONE_COLUMN\r\n\r\nHERO_MAX_LEVEL|70\r\nAP_MAX|120\r\n");

        var loader = new AssetBundleOperation("db", new List<AssetBundle> { AssetBundle.LoadFromFile(folder) });
        var table = new DataConstant();
        Assert.True(new DBReaderConstant(table).Read(loader));

        Assert.Equal(60, table.GetData("HERO_MAX_LEVEL"));
        Assert.Equal(120, table.GetData("AP_MAX"));
        Assert.Equal(2, table.list.Count);
    }
}
