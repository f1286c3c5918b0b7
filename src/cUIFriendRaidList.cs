// Scene of the hidden bosses (FriendRaidList): those the player, its friends and its guild found (the loader's RaidBossList), the
// ones still being fought first, then the finished; a boss's row opens its team lobby.
public class cUIFriendRaidList : SceneManager
{
	public UIDraggablePanel2 RaidScrollView;

	public override void Start()
	{
		base.Start();
		var list = GlobalData.Instance.RaidInfo.GetFriendRaidBossList(cRaidInfo.BossStatusType.All);
		RaidScrollView.Init(list.Count, (item, index) =>
		{
			item.Target.GetComponent<cUIFriendRaidBossListItem>().SetData(list[index]);
		});
		RaidScrollView.ScrollRatio = 0f;
		CreateFinished();
	}

	void doBack()
	{
		SceneChanger.LoadLevel("Lobby");
	}
}
