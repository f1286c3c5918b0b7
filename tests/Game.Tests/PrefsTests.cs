/*
 * Checks that the custom prefs store keeps user values and global values in two separate files
 * under the persistent data folder. The files are written on worker threads, so the assertions
 * poll until the files and the reloaded values match.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class PrefsTests
{
    static bool Eventually(Func<bool> check)
    {
        // Polls up to 300 times with a 10 ms sleep between tries, about three seconds in all, and
        // counts a throw as not yet, since a file may still be mid-write.
        for (int i = 0; i < 300; i++)
        {
            try { if (check()) return true; } catch (Exception) { }
            Thread.Sleep(10);
        }
        return false;
    }

    [Fact]
    public void UserAndGlobalValuesComeBackEachFromItsOwnFile()
    {
        string folder = Application.persistentDataPath;
        foreach (string file in Directory.GetFiles(folder, "*pref_data*")) File.Delete(file);
        // Random values stop data left by an earlier run from passing the checks.
        int stage = new System.Random().Next(1, int.MaxValue);
        string language = Guid.NewGuid().ToString("N");
        cCustomPrefs.Load_UserData(9001);
        cCustomPrefs.SetInt("test_stage", stage);
        cCustomPrefs.SetFloat("test_volume", 0.25f, true);
        cCustomPrefs.SetString("test_language", language, false);
        cCustomPrefs.SaveAll();

        // Each file is written on a worker thread from the values as they are then.
        Assert.True(Eventually(() => Directory.GetFiles(folder, "*pref_data*").Length == 2));
        // DeleteAll empties memory first, so the language can only come back from the global file.
        Assert.True(Eventually(() => { cCustomPrefs.DeleteAll(); cCustomPrefs.Load_GlobalData(); return cCustomPrefs.GetString("test_language") == language; }));
        // The stage was set without the third argument and must not be found in the global file.
        Assert.False(cCustomPrefs.HasKey("test_stage"));
        Assert.True(Eventually(() => { cCustomPrefs.Load_UserData(9001); return cCustomPrefs.GetInt("test_stage") == stage; }));
        Assert.Equal(0.25f, cCustomPrefs.GetFloat("test_volume"));
    }

    [Fact]
    public void DeleteAllIsKeptByTheNextSaves()
    {
        string folder = Application.persistentDataPath;
        foreach (string file in Directory.GetFiles(folder, "*pref_data*")) File.Delete(file);
        cCustomPrefs.Load_UserData(9002);
        cCustomPrefs.SetInt("test_gone_user", 5);
        cCustomPrefs.SetInt("test_gone_global", 6, false);
        cCustomPrefs.SaveAll();
        Assert.True(Eventually(() => Directory.GetFiles(folder, "*pref_data*").Length == 2));
        Assert.True(Eventually(() => { cCustomPrefs.Load_UserData(9002); cCustomPrefs.Load_GlobalData(); return cCustomPrefs.GetInt("test_gone_user") == 5 && cCustomPrefs.GetInt("test_gone_global") == 6; }));
        // The text of both files is kept so the test can tell when the later saves have rewritten
        // them.
        string[] files = Directory.GetFiles(folder, "*pref_data*");
        string[] before = Array.ConvertAll(files, File.ReadAllText);

        // No unsaved changes, as right after a start.
        foreach (string flag in new[] { "gIsChangedUserData", "gIsChangedGlobalData" })
            typeof(cCustomPrefs).GetField(flag, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        // With both change flags cleared, the saves below still have to write the emptied data, so
        // the text of each file must differ from before.
        cCustomPrefs.DeleteAll();
        cCustomPrefs.Save_UserData();
        cCustomPrefs.Save_GlobalData();

        Assert.True(Eventually(() => File.ReadAllText(files[0]) != before[0] && File.ReadAllText(files[1]) != before[1]));
        Assert.True(Eventually(() => { cCustomPrefs.Load_UserData(9002); cCustomPrefs.Load_GlobalData(); return !cCustomPrefs.HasKey("test_gone_user") && !cCustomPrefs.HasKey("test_gone_global"); }));
    }
}
