/*
 * Shows one combo skill as a row of up to five hero icons, with a group name, a description and an
 * apply button. SetData copies the skill's six hero numbers and looks up each used one in the
 * game's hero table. UpdateUI then fills the icons, sets the apply button by entry type and
 * ownership, and places the text. Pressing apply sends the player's matching hero numbers to
 * OnHeroChangeSetCallback and closes the parent popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIComboSetItem : cUIScrollListBase
{
	public	enum EnterType
	{
		HEROMANAGEMENT = 0,
		HERO_DETAIL		,
	}
	
	public	cUIComboSetItemButton[] 	mIcons = new cUIComboSetItemButton[5];
	
	public	cUIHeroManagementController.HeroChangeSetDelegate	OnHeroChangeSetCallback;
	
	public	UILabel						mLblGroupName;
	public	UILabel						mDesc;
	public	GameObject					mApplyParent;
	public	UISprite					mSprApply;
	public	UILabel						mLblApply;
	
	
	EnterType							mEnterType;
	
	List<DataFormHero>					mGroupHeros;
	DataFormComboSkill					mDataFormComboSkill;
	
	int									mCount;
	
	int[]								mComboHeroInfo = new int[6];
	
	cPopupHeroComboSet					mPopupParent;
	
	public void SetData(cPopupHeroComboSet popup_parent, DataFormComboSkill dataFormComboSkill, EnterType e_type)
	{
		mPopupParent = popup_parent;
		
		// A null skill returns after only the parent is stored, leaving mGroupHeros unset;
		// UpdateUI and doSetApply need an earlier successful SetData.
		if(dataFormComboSkill == null)
		{
			return;
		}
		
		mEnterType = e_type;
		mDataFormComboSkill = dataFormComboSkill;
		
		int[] hero_info = new int[6]{	dataFormComboSkill.combo_hero1_no,
										dataFormComboSkill.combo_hero2_no,
										dataFormComboSkill.combo_hero3_no,
										dataFormComboSkill.combo_hero4_no,
										dataFormComboSkill.combo_hero5_no,
										dataFormComboSkill.combo_hero6_no
									};
		
		mComboHeroInfo = hero_info;
		
		SetComboHeroGroup();
		
		UpdateUI();
	}
	
	
	void SetComboHeroGroup()
	{
		// 現在の傭兵データ
		DataHero dataHero = GameData.Instance.mHeros;
		
		mGroupHeros = new List<DataFormHero>();
		
		// combo_count sets how many of the six slots are read, so it must lie between 0 and 6.
		// Each slot value is used directly as an index into the hero list.
		for(int i = 0; i < mDataFormComboSkill.combo_count; ++i )
		{
			mGroupHeros.Add( dataHero.list[ mComboHeroInfo[i] ] );
		}
	}
	
	public	void UpdateUI()
	{
		mCount = mGroupHeros.Count;
		// Only five icon slots are filled, so a six-hero group shows its first five heroes.
		if(mCount > 5)
		{
			mCount = 5;
		}
		
		for(int i = 0; i < mIcons.Length; ++i )
		{
			if(i >= mCount)
			{
				mIcons[i].gameObject.SetActive(false);
				continue;
			}
			else
			{
				mIcons[i].gameObject.SetActive(true);
				mIcons[i].setData( mGroupHeros[i] );
			}
		}
		
		SetApplyActive();
		SetGroupNameAndDesc();
	}
	
	void SetApplyActive()
	{
		switch(mEnterType)
		{
		case cUIComboSetItem.EnterType.HEROMANAGEMENT:
			// The button starts enabled and is turned off if any hero in the group isn't owned, so
			// a single missing hero greys it out.
			ActiveApplyButton(true);
			for(int i = 0; i < mGroupHeros.Count; ++i)
			{
				if( GlobalData.Instance.UserInfo.IsHaveHero(mGroupHeros[i].heroInfoNo) == false )
				{
					ActiveApplyButton(false);
				}
			}
			break;
		case EnterType.HERO_DETAIL:
			mApplyParent.SetActive(false);
			break;
		}
	}
	
	void ActiveApplyButton(bool tf)
	{
		if(tf)
		{
			mSprApply.spriteName = "btn_big_00";
			mLblApply.color = Color.white;
			mApplyParent.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			mSprApply.spriteName = "btn_big_none";
			// 128/255 on each channel gives a mid grey for the disabled label.
			mLblApply.color = new Color(128f / 255f, 128f / 255f, 128f / 255f);
			mApplyParent.GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	void SetGroupNameAndDesc()
	{
		if(mDataFormComboSkill.name != string.Empty &&
			mDataFormComboSkill.name.Length > 0)
		{
			mLblGroupName.text = mDataFormComboSkill.name;
			
			mDesc.text = mDataFormComboSkill.desc2;
			// With a name set, the description is placed 15 units to the right of the name label,
			// measured from the label's local position plus its width.
			Vector3 pos = mLblGroupName.transform.localPosition;
			pos.x += mLblGroupName.width + 15;
			
			mDesc.transform.localPosition = pos;
		}
		else
		{
			mLblGroupName.text = string.Empty;
			mDesc.text = string.Empty;
		}
	}
	
	string SetNextLine(string str)
	{
		string	ret_str = str;
		
		if(ret_str.Contains(","))
		{
			ret_str = ret_str.Replace(", ", "\\n");
		}
		
		return ret_str;
	}
	
	
	public		void	doSetApply()
	{
		// 編成成功時にやりたいこと
		if(OnHeroChangeSetCallback != null)
		{
			OnHeroChangeSetCallback( GetPossibleHeroNoInComboSet() );
		}
		
		if(mPopupParent != null)
		{
			mPopupParent.ClosePopup();
		}
	}
	
	
	/// <summary>
	/// Returns at most one hero number per distinct hero info number and skips heroes the player
	/// lacks (-1). For example, group infos [7, 7, 9] with 9 unowned give one entry, for 7.
	/// </summary>
	List<int>		GetPossibleHeroNoInComboSet()
	{
		List<int> hero_no_list = new List<int>();
		List<int> used_hero_info_no_list = new List<int>();
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		
		for(int i = 0; i < mGroupHeros.Count; ++i)
		{
			int hero_info_no = mGroupHeros[i].heroInfoNo;
			if(used_hero_info_no_list.Contains(hero_info_no))
				continue;
			int hero_no = user_info.GetHeroStrengthenByInfoNo(hero_info_no);
			if(hero_no == -1)
				continue;
			
			used_hero_info_no_list.Add( hero_info_no );
			hero_no_list.Add(hero_no);
		}
		
		return hero_no_list;
	}
}
