/*
 * Builds the guild-mark popup from its registered prefab, with a guild_mark bundle holding one
 * image, and runs two frames so its scroll view fills rows cloned from a template row. It then
 * checks that every row received a texture and that selecting a row reports its choice through
 * SelectCallback.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ListScreenTests
{
    [Fact]
    public void GuildMarkListFillsItsRowsAndReportsTheChoice()
    {
        FrameLoop.Reset();
        string bundle = Path.Combine(Path.GetTempPath(), "guild_mark-" + Path.GetRandomFileName());
        string dir = Path.Combine(bundle, AssetBundleDefine.ASSET_FILE_DIR + "guild_mark");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "char_1088.png"), new byte[1]);
        AssetBundleManager.Instance.AddAssetBundlePackage("guild_mark", AssetBundle.LoadFromFile(bundle));

        SceneTable.Add("UI/Popup_GuildMarkSelect_Free", typeof(cUIGuildMarkSelect));
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GuildMarkSelect_Free");
        var row = new GameObject("row");
        row.AddComponent<cUIGuildMarkSelectListItem>().Icon = row.AddComponent<UITexture>();
        // The template is set on the prefab before it is instantiated, so the popup's copy refers
        // to this row as its template.
        prefab.GetComponent<cUIGuildMarkSelect>().ScrollView.Template = row;

        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        int chosen = 0;
        popup.GetComponent<cUIGuildMarkSelect>().SelectCallback = index => chosen = index;
        FrameLoop.Run(2, 0.1f);

        var rows = popup.GetComponentsInChildren<cUIGuildMarkSelectListItem>();
        Assert.NotEmpty(rows);
        Assert.All(rows, r => Assert.NotNull(r.Icon.mainTexture));
        // rows[2] is the third row and the callback receives 3, so the reported choice counts from
        // 1 in this row order.
        rows[2].SendMessage("OnItemSelect");
        Assert.Equal(3, chosen);
    }
}
