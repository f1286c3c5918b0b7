/*
 * Guild war score track that places a box for each other guild and one for the player's guild
 * along a horizontal line. Start builds the boxes and zeroes the label. UpdateMyScore animates the
 * player's marker by total damage but labels it with current damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildWarGaugeInfo : MonoBehaviour
{
	int MAX_VALUE = 100000;
	int MIN_VALUE = 0;

	int mPrevMyScore;

	public UILabel MyScore;

	public GameObject GuildListParent;
	public GameObject GuildPrefab;
	public List<cUIGuildWarGaugeInfoGuildBox> GuildBoxList;

	public cUIGuildWarGaugeInfoMyGuildBox MyBox;

	void Awake()
	{
		// Scale is the larger of 100000 and the configured guild war constant.
		MAX_VALUE = Mathf.Max(this.MAX_VALUE, cDataUtil.GetConstant("guild_war_gauge_max_value"));
	}


	// Use this for initialization
	void Start ()
	{
		this.Init();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void UpdateMyScore()
	{
		// Position follows TotalDamage, while the label shows Damage.
		this.SetPosition(this.MyBox.transform, GlobalData.Instance.DamageInfo.TotalDamage, false);
		this.SetScore(GlobalData.Instance.DamageInfo.Damage);
	}

	public void Init()
	{
		this.InitFriend();
		this.SetScore(0);
	}

	void InitFriend()
	{
		var list = GlobalData.Instance.GuildDataInfo.GuildWarInfo.GuildRankList.list;
		for (int i = 0; i < list.Length; i++)
		{
			// The player's own guild is skipped here, because MyBox represents it.
			if (list[i].guild_no == GlobalData.Instance.UserInfo.mGuildNo)
			{
				continue;
			}

			var data = list[i];

			var obj = NGUITools.AddChild(this.GuildListParent, this.GuildPrefab);

			var guild_box = obj.GetComponent<cUIGuildWarGaugeInfoGuildBox>();
			this.GuildBoxList.Add(guild_box);

			guild_box.SetData(data);

			this.SetPosition(guild_box.transform, data.score, true);
		}

		this.SetPosition(this.MyBox.transform, GlobalData.Instance.DamageInfo.TotalDamage, true);
	}

	void SetPosition(Transform trans, long score, bool immediately)
	{
		float s = -450.0f;
		float e = 420.0f;
		float distance = e - s;

		// No clamp here, so a score above MAX_VALUE puts the marker past 420, for example 200000
		// of 100000 gives x = 1290.
		float ratio = ((float)score) / ((float)MAX_VALUE);

		float v = distance * ratio;
		float x = s + v;

		var pos = new Vector3(x, 0.0f, 0.0f);
		if (immediately)
		{
			trans.localPosition = pos;
		}
		else
		{
			iTween.Stop(trans.gameObject);
			iTween.MoveTo(trans.gameObject, iTween.Hash("position", pos, "time", 0.5f, "islocal", true, "ignoretimescale", false));
		}
	}

	public void SetScore(long score)
	{
		this.MyScore.text = UIUtil.GetCommaNumber(score);
	}
}
