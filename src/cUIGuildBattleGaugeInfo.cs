/*
 * Guild battle score track that places the player's marker and one box per guild member along a
 * horizontal line by score. Awake sets the scale, Start builds the member boxes and then places
 * the player. UpdateMyScore moves the player's marker and label to stored score plus current
 * damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildBattleGaugeInfo : MonoBehaviour
{
	int MAX_VALUE = 100000;
	int MIN_VALUE = 0;

	int mPrevMyScore;

	public UILabel MyScore;

	public GameObject FriendListParent;
	public GameObject FriendPrefab;
	public List<cUIGuildBattleGaugeInfoFriendBox> FriendBoxList;

	public cUIGuildBattleGaugeInfoMyBox MyBox;

	public UISlider MyGage;

	void Awake()
	{
		// Scale is the larger of 100000 and the configured constant, so it never drops below
		// 100000.
		MAX_VALUE = Mathf.Max(this.MAX_VALUE, cDataUtil.GetConstant("guild_battle_gauge_max_value"));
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
		// Shown score is the stored guild battle score plus damage from the current fight.
		this.SetPosition(this.MyBox.transform, GlobalData.Instance.GuildDataInfo.GuildBattleInfo.my_score + GlobalData.Instance.DamageInfo.Damage, false);
		this.SetScore(GlobalData.Instance.GuildDataInfo.GuildBattleInfo.my_score + GlobalData.Instance.DamageInfo.Damage);
	}

	public void Init()
	{
		this.InitFriend();

		this.MyBox.SetHero(GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo()));

		this.UpdateMyScore();
	}

	void InitFriend()
	{
		for (int i = 0; i < GlobalData.Instance.GuildDataInfo.GuildBattleInfo.guild_members_rank_list.list.Count; i++)
		{
			var data = GlobalData.Instance.GuildDataInfo.GuildBattleInfo.guild_members_rank_list.list[i];

			// One box is created for each ranked member and placed at once, with no animation.
			var obj = NGUITools.AddChild(this.FriendListParent, this.FriendPrefab);

			var friend_box = obj.GetComponent<cUIGuildBattleGaugeInfoFriendBox>();
			this.FriendBoxList.Add(friend_box);

			friend_box.SetData(data);

			this.SetPosition(friend_box.transform, data.score, true);
		}
		
	}

	void SetPosition(Transform trans, long score, bool immediately)
	{
		// Maps score onto x from -450 to 420, clamped. For example, 50000 of 100000 gives ratio
		// 0.5 and x = -15.
		float s = -450.0f;
		float e = 420.0f;
		float distance = e - s;

		float ratio = Mathf.Clamp01((float)score / (float)MAX_VALUE);

		float v = distance * ratio;
		float x = s + v;

		// Every call, including those for member boxes, also sets MyGage to this ratio.
		var lastValue = this.MyGage.value;

		var pos = new Vector3(x, 0.0f, 0.0f);
		if (immediately)
		{
			trans.localPosition = pos;

			this.SetMyGageValue(ratio);
		}
		else
		{
			iTween.Stop(trans.gameObject);
			iTween.MoveTo(trans.gameObject, iTween.Hash("position", pos, "time", 0.5f, "islocal", true, "ignoretimescale", false));

			// The gauge tweens linearly over 0.5 seconds from its current value, in step with the
			// marker move.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", lastValue, "to", ratio, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "SetMyGageValue"));
		}
	}

	void SetMyGageValue(float v)
	{
		this.MyGage.value = v;
	}

	public void SetScore(long score)
	{
		this.MyScore.text = UIUtil.GetCommaNumber(score);
	}
}
