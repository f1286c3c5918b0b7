// The colosseum battle history (replays) of the player.
using System.Collections.Generic;
using LitJson;

public class cBattleHistoryList
{
	public List<cBattleHistoryInfo> list = new List<cBattleHistoryInfo>();

	// 리플레이 정보가 없는 기록은 뺀다.
	public void BuildHistoryList(JsonData data)
	{
		list.Clear();
		if (!data.ContainKey("history_list"))
			return;

		JsonData rows = data["history_list"];
		for (int i = 0; i < rows.Count; i++)
		{
			cBattleHistoryInfo info = new cBattleHistoryInfo();
			if (info.Build(rows[i]))
				list.Add(info);
		}
	}
}
