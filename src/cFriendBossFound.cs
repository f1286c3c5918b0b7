// Scene shown when a friend raid boss appears after a stage: the boss found, then fight it (friend raid list) or give up (back to GiveupScene).
using UnityEngine;

public class cFriendBossFound : SceneManager
{
	// 포기하면 갈 씬 (보스를 만난 곳에서 정해 둔다)
	public static string GiveupScene = "Lobby";

	public UITexture	BossFace;
	public UILabel		BossName;
	public UILabel		BossLevel;

	public override void Start()
	{
		base.Start();
		BuildUI();
		CreateFinished();
	}

	private void BuildUI()
	{
		cRaidBossInfo raid = GlobalData.Instance.RaidInfo.CurrentRaid;
		if (raid == null)
			return;

		DataFormHero boss = GameData.Instance.mHugeBoss.GetHero(raid.boss_info_no);
		if (boss != null)
		{
			BossFace.mainTexture = Util.getFaceTex(boss, 0);
			BossName.text = boss.mRealName;
		}
		BossLevel.text = LocalDefine.GetConcatString("LV.", raid.boss_level);
	}

	void OnFight()
	{
		SceneChanger.LoadLevel("FriendRaidList");
	}

	void OnGiveup()
	{
		SceneChanger.LoadLevel(GiveupScene);
	}
}
