/*
 * Fills a single-reward popup along one of three paths. setData handles an item, setCustomData
 * handles a currency type, and setDataHero handles a hero. Each path sets the title, an icon or
 * hero face texture, and a description. NeedCount shows how many the user owns: for hero pieces it
 * shows owned over needed, and for a fixed set of item numbers and for honor, hero card and dragon
 * orb it shows the owned count. mbGrade is set by the hero paths and gates the grade sprite in
 * setGradeStar.
 */
using System.Collections;
using UnityEngine;

public class cUIPopupRewardItem : PopupBase {

	public UILabel mLblTitle;
	public UILabel mLblAchieveTitle;

	public UISprite ItemIcon;
	public UITexture HeroIcon;

	public UILabel mLblDesc;

	public UISprite mSprGrade;

	public UILabel NeedCount;

	private bool mbGrade;

	public override void Awake() 
	{
		mbGrade = false;

		base.Awake();
	}

    public override void PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback = null)
    {
        if (this.gameObject == null)
        {
            return;
        }

        // The creation callback is held back until the default clip has had its full length. If
        // there is no clip, it fires on the first coroutine step.
        StartCoroutine(_waitAnimation(callback));
    }

    private IEnumerator _waitAnimation(LocalDefine.ICreateListenerDelegate callback)
    {
        Animation anim = GetComponent<Animation>();
        AnimationClip clip = anim.clip;

        if (clip != null)
        {
            yield return new WaitForSeconds(clip.length);
        }

        if (callback != null)
        {
            callback(this);
        }
    }

	public void setData(
		string title, cItemInfo item_info)
	{
		mLblTitle.text = title;

		ItemIcon.gameObject.SetActive(true);

		ItemIcon.spriteName = item_info.mForm.icon;
		HeroIcon.gameObject.SetActive(false);

		string number = item_info.mForm.name;
		// The item name fills NAME. COUNT is count times per-unit amount, so 2 at amount 50 shows
		// 100.
		mLblDesc.text = DataString.Get("UI_TEXT_REWARD_ITEM_NAME_COUNT",
		                               new object[]{"<>NAME<>", number,
			"<>COUNT<>", item_info.mCount * item_info.mForm.item_amount});

		if(item_info.ItemGroupType == cItemInfo.EItemGroupType.HERO_PIECE)
		{
			if(NeedCount != null)
				NeedCount.gameObject.SetActive(true);

			// A missing user item counts as 0 owned.
			cItemInfo user_item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(item_info.mItemInfoNo);

			cExchangeItemInfoList.cExchangeItemInfo exchange_info = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItem(item_info.mItemInfoNo);

			// A hero piece with no exchange entry hides NeedCount and stops here.
			if(exchange_info == null)
			{
				if(NeedCount != null)
					NeedCount.gameObject.SetActive(false);

				return;
			}

			int user_item_count = user_item == null ? 0 : user_item.mCount;
			int need_item_cnt = exchange_info.material_item_cnt;

			// The colour tag depends on whether owned reaches needed. For example, owning 30 of 50
			// picks the second tag, and the text reads that tag, 30, "/", 50.
			string cnt_img = (user_item_count >= need_item_cnt) ? "<07fa46>" : "<afafaf>";
			

			if(NeedCount != null)
				NeedCount.text = LocalDefine.GetConcatString(new object[]{
				cnt_img, user_item_count, "<fff98d>/",	need_item_cnt});
		}
		else if(IsShowTotalCountItem(item_info.mItemInfoNo))
		{
			if(NeedCount != null)
				NeedCount.gameObject.SetActive(true);

			cItemInfo user_item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(item_info.mItemInfoNo);
			
			int user_item_count = user_item == null ? 0 : user_item.mCount;
			string cnt_img = "<07fa46>";

			if(NeedCount != null)
				NeedCount.text = LocalDefine.GetConcatString(new object[]{
					cnt_img, user_item_count});
		}
		else
		{
			if(NeedCount != null)
				NeedCount.gameObject.SetActive(false);
		}	
	}

	bool IsShowTotalCountItem(int item_info_no)
	{
		// This is a plain membership test against a fixed list. Two of these numbers are the ones
		// setCustomData looks up for HONOR and HERO_CARD.
		int[] item_list={10601, 60001, 60002, 60005};
			
		for(int i=0;i<item_list.Length;i++)
		{
			if(item_list[i] == item_info_no)
				return true;
		}

		return false;
	}

	public void setCustomData(
		string title, string achieve_title, int target_type, int count)
	{
		// Only HERO sets this flag. It is read only by setGradeStar.
		mbGrade = (target_type == (int)cRewardMultiData.RewardType.HERO);

		// "0" and empty are both treated as no value, which leaves the label's current text in
		// place.
		if(mLblAchieveTitle != null &&
		   achieve_title != "0" && !string.IsNullOrEmpty(achieve_title))
		{
			mLblAchieveTitle.text = achieve_title;
		}

		if(title != "0" && !string.IsNullOrEmpty(title))
		{
			mLblTitle.text = title;
		}


		ItemIcon.gameObject.SetActive(true);
		// An unknown type falls back to Icon_03 here. getDesc returns an empty string for the same
		// types.
		ItemIcon.spriteName = getIcon(target_type);
		HeroIcon.gameObject.SetActive(false);

		
        mLblDesc.text = getDesc(target_type, count);

		if( target_type == (int)cRewardMultiData.RewardType.HONOR || 
			target_type == (int)cRewardMultiData.RewardType.HERO_CARD)
		{
			if(NeedCount != null)
				NeedCount.gameObject.SetActive(true);

			cItemInfo reward = null;

			if(target_type == (int)cRewardMultiData.RewardType.HONOR)
			{
				// The owned count is read from a fixed item info number for each of the two types.
				reward = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(10601);
			}
			else if(target_type == (int)cRewardMultiData.RewardType.HERO_CARD)
			{
				reward = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60001);
			}

			int user_item_count = reward == null ? 0 : reward.mCount;
						
			string cnt_img = "<07fa46>";
					
			if(NeedCount != null)
				NeedCount.text = LocalDefine.GetConcatString(new object[]{
					cnt_img, user_item_count});
		}
		else if(target_type == (int)cRewardMultiData.RewardType.DRGNORB)
		{
			// This branch sets the text but does not change NeedCount's active state.
			int user_dragon_orb = GlobalData.Instance.UserInfo.mDragonOrb;
			if(NeedCount != null)
				NeedCount.text = LocalDefine.GetConcatString(new object[]{
					"<07fa46>", user_dragon_orb});
		}
		else
		{
			if(NeedCount != null)
				NeedCount.gameObject.SetActive(false);
		}
	}

	public void setDataHero(
		string title, int hero_info_no)
	{
		mbGrade = true;

		if(title != "0" && !string.IsNullOrEmpty(title))
		{
			mLblTitle.text = title;
		}

		// If no hero is found, the icons and description are left as they were, and NeedCount is
		// still hidden.
		DataFormHero hero = GameData.Instance.mHeros.GetHero(hero_info_no);

		if( hero != null )
		{
			ItemIcon.gameObject.SetActive(false);
			
			HeroIcon.gameObject.SetActive(true);
			HeroIcon.mainTexture = Util.getFaceTex(hero, 0);

			mLblDesc.text=LocalDefine.GetConcatString(new object[]{hero.name, " ",
				DataString.Get("UI_LABEL_FILTER_OBTAIN")});

			//주장영웅 등 등급 골드리본 영웅 표시 개체
			setGradeStar();

			mSprGrade.spriteName = GetHeroGradeIcon (hero.grade);
			// This resizes the grade sprite to fit the newly assigned sprite.
			mSprGrade.MakePixelPerfect ();
		}

		if(NeedCount != null)
			NeedCount.gameObject.SetActive(false);
	}

	string getIcon(int target_type)
	{
		switch(target_type)
		{
		case (int)cRewardMultiData.RewardType.GOLD:
			return "Icon_03";
		case (int)cRewardMultiData.RewardType.STAR:
			return "Icon_04";
		case (int)cRewardMultiData.RewardType.AP:
			return "Icon_05";
		case (int)cRewardMultiData.RewardType.HONOR:
			return "Icon_43";
		case (int)cRewardMultiData.RewardType.HERO_CARD:
			return "Icon_44";
		case (int)cRewardMultiData.RewardType.DRGNORB:
			return "Icon_877";
		default:
			return "Icon_03";
		}
	}

	string getDesc(int target_type, int cnt)
	{
		switch(target_type)
		{
		case (int)cRewardMultiData.RewardType.GOLD:
			return DataString.Get("UI_TEXT_REWARD_CMPT_GOLD",
			                      new object[]{"<>GOLD<>", cnt});
		case (int)cRewardMultiData.RewardType.STAR:
			return DataString.Get("UI_TEXT_REWARD_CMPT_STAR",
			                      new object[]{"<>STAR<>", cnt});
		case (int)cRewardMultiData.RewardType.AP:
			return DataString.Get("UI_TEXT_REWARD_CMPT_AP",
			                      new object[]{"<>AP<>", cnt});
		case (int)cRewardMultiData.RewardType.HONOR:
			return DataString.Get("UI_TEXT_REWARD_CMPT_HONOR",
			                      new object[]{"<>HONOR<>", cnt});
		case (int)cRewardMultiData.RewardType.HERO_CARD:
			return DataString.Get("UI_TEXT_REWARD_CMPT_HERO_CARD",
			                      new object[]{"<>CNT<>", cnt});
		case (int)cRewardMultiData.RewardType.DRGNORB:
			return DataString.Get("UI_TEXT_REWARD_CMPT_DRAGON_ORB",
				                      new object[]{"<>CNT<>", cnt});
		}

		return string.Empty;
	}

	/// <summary>
	/// This passes straight through to cHeroInfo.GetIconGrade.
	/// </summary>
	string GetHeroGradeIcon(int grade)
	{
		return cHeroInfo.GetIconGrade (grade);
	}

	void doClose()
	{
		ClosePopup();
	}

	public void setGradeStar()
	{
		// This only ever turns the grade sprite on. Nothing in this class turns it off.
		if(mbGrade && mSprGrade != null)
		{
			mSprGrade.gameObject.SetActive(true);
		}
	}
}
