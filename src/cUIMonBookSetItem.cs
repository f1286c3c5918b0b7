/*
 * One monster-book set row with up to five hero icons, the group's combo skill texts and a group
 * reward button. setData resolves the group's heroes and combo skill from game data, then calls
 * updateData. updateData fills the icons, counts owned heroes to enable the reward button, and
 * shows the reward item or its received marker. The reward button sends a request under a screen
 * lock, and on success the reward popup's close callback marks the group as received.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class cUIMonBookSetItem : cUIScrollListBase {

	public cUIMonBookItemButton[] mIcons = new cUIMonBookItemButton[ 5 ];

	public UILabel mLblComboSkillName;
	public UILabel mLblComboSkillDesc2;

	/* 세트영웅아이템들 가리기 */
	public GameObject[] mHideObjectList;

	private List<DataFormHero> mList;
	private List<DataFormHero> mGroupHeros;
	public int mGroupIndex = 0;

// 월북 그룹정보.
	private DataFormMonBook mDataFormMonBook;

// 월북 그룹보상 버튼.
	public UIButton mImgBtnReward;
	public UISprite mSprBGBtnReward;
	public UILabel RewardBtnLabel;

// 월북 그룹보상 아이템.
	DataFormItem mRewardItem;
	public UISprite mSprRewardIcon;
	public UILabel mLblRewardCount;

// 월북 그룹보상 완료.
	public GameObject mRewardComplete;

	private int mCount;
	private int mHaveCount;
	private string mComboSkillName = string.Empty;
	private string mComboSkillDesc2 = string.Empty;

	void Awake()
	{
	}

	public void setData(DataFormMonBook dataFormMonBook)
	{
		// The owned-hero count starts from zero here and is added to by updateData.
		this.mHaveCount = 0;

		if (null == dataFormMonBook)
		{
			return;
		}

		this.mGroupIndex = dataFormMonBook.groupInfoNo;
		this.mDataFormMonBook = dataFormMonBook;
		DataHero dataHero = GameData.Instance.mHeros;

		this.mGroupHeros = new List<DataFormHero>();

		// Only positive ids that resolve to a hero are kept. GetHero serves as the existence
		// check, while the form added comes from dataHero.list indexed by the same id.
		for (int i = 0; i < this.mDataFormMonBook.heroCount; i++)
		{
			if (this.mDataFormMonBook.heroInfoNos[i] > 0)
			{
				DataFormHero heroForm = dataHero.GetHero (this.mDataFormMonBook.heroInfoNos [i]);
				if (heroForm != null) {
					this.mGroupHeros.Add (dataHero.list [this.mDataFormMonBook.heroInfoNos [i]]);
				}
			}
		}
		DataFormComboSkill comboSkillForm = null;
		// A combo skill id of 0 or below, or an id with no form, leaves both texts empty, and
		// updateData then clears both labels.
		if (this.mDataFormMonBook.comboskill_info_no > 0)
		{
			comboSkillForm = GameData.Instance.mComboSkill.Get(this.mDataFormMonBook.comboskill_info_no);
		}
		if (null != comboSkillForm) {
			this.mComboSkillName = comboSkillForm.name;
			this.mComboSkillDesc2 = comboSkillForm.desc2;
		} else {
			this.mComboSkillName = string.Empty;
			this.mComboSkillDesc2 = string.Empty;
		}

		this.updateData ();
	}

	public void updateData()
	{
		// 컴보 보너스 옵션 히어로 그룹으로 변경.
		if (this.mHideObjectList != null) {
			for (int i = 0; i < this.mHideObjectList.Length; i++) {
				// Objects in mHideObjectList are visible only when the group has a reward, meaning
				// target_type is not 0.
				this.mHideObjectList [i].SetActive (this.mDataFormMonBook.target_type != 0);
			}
		}

		this.mCount = this.mGroupHeros.Count;

		// Only five icon slots exist, so extra group heroes are ignored.
		if (this.mCount > 5)
			this.mCount = 5;

		float totalWidth = 120 * mCount;
		float gridX = (600 - totalWidth) * 0.5f;

		for (int i = 0; i < this.mIcons.Length; i++)
		{
			// Slots past the hero count are hidden, so three heroes leave slots 3 and 4 off.
			if (i >= this.mCount)
			{
				this.mIcons[i].gameObject.SetActive (false);
			}
			else
			{
				this.mIcons[i].gameObject.SetActive (true);
				this.mIcons[i].setData (this.mGroupHeros [i]);

				if (this.mGroupHeros [i].isHave4MonBook)
				{
					this.mHaveCount += 1;
				}

				// The button state is recomputed after each shown icon, so the final one decides,
				// and it turns active only when every shown hero counts as owned. With three
				// heroes and two owned it keeps the grey "btn_big_none" look with its collider
				// off.
				if (this.mHaveCount< this.mCount) {
					mSprBGBtnReward.spriteName = "btn_big_none";
					mImgBtnReward.GetComponent<BoxCollider>().enabled = false;
					mImgBtnReward.defaultColor = Color.white;
					mSprBGBtnReward.color = Color.white;
					RewardBtnLabel.color = new Color(0.68235296f, 0.68235296f, 0.68235296f, 1.0f);
				} else {
					mSprBGBtnReward.spriteName = "btn_big_01";
					mImgBtnReward.GetComponent<BoxCollider>().enabled = true;
					mImgBtnReward.defaultColor = Color.white;
					mSprBGBtnReward.color = Color.white;
					RewardBtnLabel.color = new Color(0.2784314f, 0.19215687f, 0.0627451f, 1.0f);
				}
			}
		}

		if (this.mComboSkillName != string.Empty && this.mComboSkillName.Length > 0 )
		{
			this.mLblComboSkillName.text = this.mComboSkillName;
			this.mLblComboSkillDesc2.text = this.mComboSkillDesc2;

			Vector3 tempPosition = mLblComboSkillName.transform.localPosition;
			// The description label is placed 15 units past the name label's width, so a name at x
			// = 10 with width 100 puts the description at x = 125.
			tempPosition.x += this.mLblComboSkillName.width + 15;
			this.mLblComboSkillDesc2.transform.localPosition = tempPosition;
		}
		else
		{
			this.mLblComboSkillName.text = string.Empty;
			this.mLblComboSkillDesc2.text = string.Empty;
		}

		// 월북 그룹보상 있을때에만...
		if(this.mDataFormMonBook.target_type != 0)
		{
			// 월북 그룹보상.
			this.mRewardItem = GameData.Instance.mItems.Get(this.mDataFormMonBook.target_info_no);
			// Icon and count come from target_info_no and target_cnt; the button and the complete
			// marker are shown in turn, never together, based on isRecivedItem.
			this.mSprRewardIcon.spriteName = this.mRewardItem.icon;
			this.mSprRewardIcon.MakePixelPerfect();
			this.mLblRewardCount.text = this.mDataFormMonBook.target_cnt.ToString();

			// 월북 그룹보상 수령여부 확인.
			this.mImgBtnReward.gameObject.SetActive(!this.mDataFormMonBook.isRecivedItem);
			this.mRewardComplete.SetActive(this.mDataFormMonBook.isRecivedItem);
		}
	}

	private void doGetReward()
	{
		this.monBookReward();
	}

	private void monBookReward()
	{
		// The lock is released by the OnFinish callback set next.
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = (bool is_success) =>
		{	
			ScreenLock.Instance.UnLock();
		};

		// The request is sent for mGroupIndex, the groupInfoNo stored by setData.
		Protocol.MonBookReward(this.mGroupIndex,
		                       new tNetworkReceiver (this, this.ResultMonBookReward, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultMonBookReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		// Any status other than 200 is a failure. Global errors continue the network queue with 0
		// at once; other failures show an error popup and continue with 0 only after OK.
		if (status != 200)
		{		
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate (){
				next_step_callback(0);
			};

			return;
		}

		JsonData json = res.ResultJson;
		
		// The reward description fills REWARD_NAME with the combo skill name.
		string desc = DataString.Get("UI_LABEL_SINGLE_SIMPLE_REWARD_DESC", "<>REWARD_NAME<>", this.mComboSkillName);

		GlobalData.Instance.rewardSimple (DataString.Get ("UI_LABEL_MONBOOK_REWARD_TITLE"),
		                                  desc,
		                                  json,
		                                  delegate ()
		{
				// Runs when the reward popup closes: marks the group as received and swaps the
				// button for the complete marker, unless the group form has gone.
				if(this.mDataFormMonBook == null) {
					return;
				}
				this.mDataFormMonBook.isRecivedItem = true;
				this.mImgBtnReward.gameObject.SetActive(!this.mDataFormMonBook.isRecivedItem);
				this.mRewardComplete.SetActive(this.mDataFormMonBook.isRecivedItem);
		});

		// The queue continues with 1 right away, without waiting for the reward popup to close.
		next_step_callback(1);
	
	}
}
