using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

// The hidden battle the colosseum fights before it asks the server (cPopupPVPGetEnemyList.CreateSimulateData).
public class BattleTests
{
    [Fact]
    public void ColosseumSimulationFollowsItsSeed()
    {
        FrameLoop.Reset();
        // The player's data and teams start new, as in a new process (a test class before may have left its account's).
        foreach (var single in new[] { typeof(GlobalData).GetField("gInstance", BindingFlags.NonPublic | BindingFlags.Static),
                                       typeof(cPlacementGroupManager).GetField("mManager", BindingFlags.NonPublic | BindingFlags.Static) })
            single.SetValue(null, null);
        LoadTables();

        // The player's colosseum party (the social group): heroes 1001..1005 at level 20.
        var group = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.SOCIAL_GROUP);
        for (int slot = 0; slot < 5; slot++)
        {
            GlobalData.Instance.UserInfo.AddOldHero(LocalDefine.AddDetailHero(JsonMapper.ToObject(Hero(9100 + slot, slot, 20))));
            group.SetHero(slot, 9100 + slot, slot == 0);
        }

        bool win;
        string history = Simulate(1, true, out win);

        // The same seed (a replay sets it before the run) fights the same battle.
        bool again;
        cBattleRandom.SetRandomSeed(cBattleRandom.GetRandomSeed());
        Assert.Equal(history, Simulate(1, false, out again));
        Assert.Equal(win, again);

        // The levels decide the fight on a held seed (a new seed may let a party win or lose a fight its levels would not).
        cBattleRandom.SetRandomSeed(2);
        Simulate(1, false, out win);
        Assert.True(win, "level 20 lost to level 1");
        cBattleRandom.SetRandomSeed(2);
        Simulate(30, false, out win);
        Assert.False(win, "level 20 beat level 30");
    }

    // Rules of the battle core on their own: heroes from the tables, as a simulated battle holds them.
    [Fact]
    public void BattleRulesHold()
    {
        LoadTables();
        GlobalData.Instance.SetSimulateBattleState();
        try
        {
            // A cast-time cut of 20 makes the hero cast in 0.8 of the time, and its removal gives the time back.
            cHeroInfo caster = Fighter(), cleansed = Fighter();
            var cut = new cAdditive215 { Value = 20, AdditiveReceiver = caster, AdditiveInfoForm = new DataFormAdditiveInfo() };
            cut.Add();
            Assert.Equal(0.8f, caster.status.CAST_RATE, 3);
            cut.Remove();
            Assert.Equal(1f, caster.status.CAST_RATE, 3);

            // A cleanse (ally skill of the CancelDebuff kind) aims at the ally with the most debuffs, not the most buffs.
            caster.HeroAdditiveManager.Add(new cAdditive215 { Type = cAdditiveBase.EType.Buff, AdditiveReceiver = caster });
            cleansed.HeroAdditiveManager.Add(new cAdditive215 { Type = cAdditiveBase.EType.DeBuff, AdditiveReceiver = cleansed });
            var command = RuntimeHelpers.GetUninitializedObject(typeof(cBattleCommandSkill));
            Assert.Same(cleansed, typeof(cBattleCommandBase).GetMethod("getMainTargetFromList", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(command, new object[] { new Cleanse(caster), new List<cHeroInfo> { caster, cleansed } }));

            // Of two combos on the same battle type that the party meets, only the one asking for more heroes is kept.
            var party = new List<cHeroInfo> { caster, cleansed };
            int type = (int)caster.BattleType;
            GameData.Instance.mComboSkill.Add(new DataFormComboSkill { skillInfoNo = 99001, type = (int)cBattleSkill.ESkillTriggerKind.ComboByBattleType, combo_count = 2, combo_hero1_no = type });
            GameData.Instance.mComboSkill.Add(new DataFormComboSkill { skillInfoNo = 99002, type = (int)cBattleSkill.ESkillTriggerKind.ComboByBattleType, combo_count = 1, combo_hero1_no = type });
            Assert.Equal(new[] { 99001 }, Array.FindAll(cComboSkillList.GetSkillList(party), no => no > 99000));
        }
        finally
        {
            var rows = (Dictionary<int, DataFormComboSkill>)typeof(DataComboSkill).GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameData.Instance.mComboSkill);
            rows.Remove(99001);
            rows.Remove(99002);
            GlobalData.Instance.EndSimulateBattleState();
        }
    }

    static cHeroInfo Fighter()
    {
        return new cHeroInfo(0, GameData.Instance.mHeros.GetHero(1001));
    }

    // An ally skill that lifts debuffs from one target.
    class Cleanse : cBattleSkill
    {
        public Cleanse(cHeroInfo commander) : base(commander, null) { }
        public override EAIType AIType { get { return EAIType.CancelDebuff; } }
        public override ETarget Target { get { return ETarget.Ally; } }
        public override ESkillRange SkillRange { get { return ESkillRange.Single; } }
    }

    // One colosseum battle against an enemy party of the given level; returns its history (each turn and the HP after it).
    static string Simulate(int enemy_level, bool new_seed, out bool user_win)
    {
        var enemies = new List<string>();
        for (int slot = 0; slot < 5; slot++) enemies.Add(Hero(9200 + slot, slot, enemy_level));
        GlobalData.Instance.CoreType = ECoreType.Colosseum;
        LocalDefine.BattleStartData = JsonMapper.ToObject("{\"mercenary_list\":[" + string.Join(",", enemies) + "],\"talent_list\":[]}");
        cPlacementGroupManager.Instance.SetCurrentGroupForSocialGroup();
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getGroupInfo(1));

        bool done = false;
        var go = new GameObject("colosseum");
        new cBattleSimulateController().CreateBattleSimulateData(go, cGlobalPlacement.Instance.GetLocationsHeroInfo(), () => done = true, new_seed);
        FrameLoop.Run(1, 1f / 30f);
        UnityEngine.Object.Destroy(go);
        Assert.True(done, "the simulation did not finish");

        var data = GlobalData.Instance.BattleSimulateDataManager;
        user_win = data.IsUserWin;
        var history = new StringBuilder();
        for (cBattleSimulateData turn = data.Dequeue(); turn != null; turn = data.Dequeue())
            history.Append(turn.AttackerPosition.x).Append(turn.AttackerPosition.y).Append(turn.bAtkUserTeam).Append('>')
                .Append(turn.TargetPosition.x).Append(turn.TargetPosition.y).Append(turn.bTarUserTeam).Append(turn.attackType).Append(';');
        for (cBattleSimulateHPData hp = GlobalData.Instance.BattleSimulateHPManager.DequeueHP(); hp != null; hp = GlobalData.Instance.BattleSimulateHPManager.DequeueHP())
        {
            foreach (int value in hp.DicUserHeroHP.Values) history.Append(value).Append(' ');
            foreach (int value in hp.DicEnemyHeroHp.Values) history.Append(value).Append(' ');
            history.Append('|');
        }
        Assert.NotEqual(0, history.Length);
        return history.ToString();
    }

    static string ThisFile([CallerFilePath] string path = "")
    {
        return path;
    }

    // A hero as the server sends it in a party (mercenary_list).
    static string Hero(int hero_no, int slot, int level)
    {
        return "{\"mercenary_no\":" + hero_no + ",\"mercenary_info_no\":" + (1001 + slot) + ",\"level\":" + level
            + ",\"slot_no\":" + slot + ",\"is_leader\":" + (slot == 0 ? 1 : 0) + "}";
    }

    // The tables (bundle "db") and the animation clips a simulation loads, from data/bundles, as the patch would have cached them.
    static void LoadTables()
    {
        if (Program.Prepare() == null)
        {
            // Built outside the repo (artifacts folder): the repo's data/ is beside this file's folder.
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Path.GetDirectoryName(ThisFile()), "..", "..", "data"));
            Scenes.Fill();
        }
        string root = Path.Combine(Path.GetTempPath(), "battle-" + Path.GetRandomFileName());
        foreach (string type in new[] { "db", "animations" })
        {
            if (AssetBundleManager.Instance.GetAssetBundleOperation(type) != null) continue;
            string from = Path.Combine(Application.dataPath, "bundles", type);
            string to = Path.Combine(root, type, AssetBundleDefine.ASSET_FILE_DIR + type);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string dest = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(file, dest);
            }
            AssetBundleManager.Instance.AddAssetBundlePackage(type, AssetBundle.LoadFromFile(Path.Combine(root, type)));
        }
        if (GameData.Instance.isLoaded) return;
        GameData.Instance.Load(null);
        for (int i = 0; i < 300 && !GameData.Instance.isLoaded; i++) FrameLoop.Run(1, 1f / 30f);
        Assert.True(GameData.Instance.isLoaded, "the tables did not load");
    }
}
