/*
 * Detail panel for one land. SetData stores the land info and fills in the icon, grade, position,
 * bonus reward, level landmark text, name, buffs, posted heroes, mercenary and resource output.
 * FixedUpdate then re-reads the stored info to refresh buff timers, the shield timer and reward
 * progress. SetBuffInfo, SetHeros, SetResourceInfo and FixedUpdate all depend on the stored
 * mNewLandInfo. Until SetData has run, SetBuffInfo and FixedUpdate return early.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUILandDetailInfo : MonoBehaviour
{
	public UISprite LandIcon;
	public UILabel LandGrade;
	public UILabel LandIndex;
	public UILabel LandIndex_Occupation;
	public UILabel Name;
		
	public UILabel RewardTime;
	public UISlider RewardSlider;

	public cUILandResource Resource;      
    public UILabel RemainShieldTime;
    public cUILandBuffInfo[] BuffInfo;

	public cUILandHeroInfo[] Heros;
    public cUILandHeroInfo Mercenary;
    public GameObject BuyMercenary;

	public UISprite		KeyRewardIcon;

	public UILabel		KeyRewardDesc;

	public UILabel RemainSoldierCount;		
	public UILabel GradeLandMarkText;		

	private tNewLandInfo mNewLandInfo;	
	public tNewLandInfo NewLandInfo {get{return mNewLandInfo;}}

	// 초기화 이미 되어 있다고 가정
	public void SetData(tNewLandInfo land)
	{
		// A null land leaves the panel showing whatever it held before.
		if( land == null )
			return;

		//데이터를 따로 보관함.
		mNewLandInfo = land;

        // Land Icon
		cNewLandManager.Instance.SetLandImageSprite(LandIcon, land.land_icon);         

		// Land Grade	
		NewLandDefine.SetLandGradeLabel(LandGrade,land);

        // Land Index
		LandIndex.text = DataString.Get("UI_TEXT_LAND") + " " + (land.land_position + 1);	// landidx
		// land_position is zero-based, so position 0 is shown as 1.
		LandIndex_Occupation.text = DataString.Get ("UI_TEXT_LAND_OCCUPATION_INFO", "<>NUM<>" , land.land_position+1);

		DataFormLandBonusRewardInfo reward_info = GameData.Instance.mLandBonusRewardInfo.Get (land.reward_info_no);
		// Without a bonus reward entry, both the reward icon and the description are hidden.
		if (reward_info == null) {
			KeyRewardIcon.gameObject.SetActive (false);
			KeyRewardDesc.gameObject.SetActive (false);
		} else {
			KeyRewardIcon.gameObject.SetActive (true);
			KeyRewardDesc.gameObject.SetActive (true);
			KeyRewardIcon.spriteName = reward_info.reward_icon;
			KeyRewardDesc.text = reward_info.reward_desc;
		}

		//뉴랜드 레벨 제한 표시
		if (land.isBeginnerLandMark){

			GradeLandMarkText.gameObject.SetActive(true);
			GradeLandMarkText.text =DataString.Get("UI_TEXT_NEWLAND_LEVEL_RANDMARK_1");
		
		} else if (land.isGradeLandMark) {

			GradeLandMarkText.gameObject.SetActive(true);
			// The format arguments are start level, end level and end level plus one; for example
			// 10, 20 and 21.
			GradeLandMarkText.text = string.Format(DataString.Get ("UI_TEXT_NEWLAND_LEVEL_RANDMARK_2"),land.start_user_level, land.end_user_level, land.end_user_level+1);

		} else{
			GradeLandMarkText.gameObject.SetActive(false);
		}


        // Land Name
        UpdateName(land.land_name);

        // Land Buff Info
        SetBuffInfo();

        // Land Hero Info
        SetHeros(land.land_seq);

        // Land Mercenary Info
        SetMercenary(land.land_seq);

        // Land Resource Info
        SetResourceInfo();
	}
	private void OnRewardInfo()
	{
	}

	private void SetResourceInfo()
	{
		// Lands with no resource type hide the resource panel instead of filling it.
		if (mNewLandInfo.GetLandType () == NewLandDefine.LandResourceType.none) {
			Resource.gameObject.SetActive (false);
			return;
		}
			
		Resource.SetData( mNewLandInfo.GetResourceData(), cUILandResource.EType.PerMin );
	}

	public void UpdateName(string land_name)
	{
		Name.text = land_name;
	}
		
	public void FixedUpdate()
	{
		// Land Buff Info
		SetBuffInfo();

		if (mNewLandInfo == null)
			return;
		
		// Shows reward progress as a fraction; for example, 30 of 60 minutes gives 0.5.
		RewardSlider.value = (float)mNewLandInfo.pastRewardMinutes / mNewLandInfo.reward_minutes;

		if (mNewLandInfo.pastRewardMinutes >= mNewLandInfo.reward_minutes)
		{
			RewardTime.text = DataString.Get("UI_LABEL_RECEIVE_REWARD_POSSIBLE");
		}
		else
		{
			// Remaining seconds are reward_minutes * 60 minus pastRewardSeconds; for example, 60
			// minutes with 1800 seconds past leaves 1800.
			RewardTime.text = Util.GetRemainTime(mNewLandInfo.reward_minutes * 60 - mNewLandInfo.pastRewardSeconds);
		}
	}

	public void SetBuffInfo()
	{
		if(mNewLandInfo == null || BuffInfo == null)
			return;

		// Slots 0, 1 and 2 are attack, defence and HP, so BuffInfo needs at least three entries.
		if(BuffInfo[0] != null)
		{
			BuffInfo[0].SetData(cUILandBuffInfo.EType.Attack, mNewLandInfo.buff_attack_level,mNewLandInfo.buff_attack_finish_time);
		}
		
		if(BuffInfo[1] != null)
		{
			BuffInfo[1].SetData(cUILandBuffInfo.EType.Defence, mNewLandInfo.buff_defense_level,mNewLandInfo.buff_defense_finish_time);
		}
		
		if(BuffInfo[2] != null)
		{
			BuffInfo[2].SetData(cUILandBuffInfo.EType.HP, mNewLandInfo.buff_hp_level,mNewLandInfo.buff_hp_finish_time);
		}
        
        // Event lands have no protection period, so the shield timer is hidden for them.
        if (mNewLandInfo.isEventLandMark)
        {
            //이벤트 랜드는 보호기간이 설정되렁 있지 않음.
            RemainShieldTime.gameObject.SetActive(false);
            
        }
        else if (RemainShieldTime != null)
        {
            // A negative protection time is clamped to 0 before formatting.
            RemainShieldTime.text = "(" + DataString.Get("UI_TEXT_SHIELD") + " " + Util.GetRemainTimeByFullColon(Mathf.Max(0, mNewLandInfo.remain_sec_protection)) + ")";
        }
    }
	public void SetHeros(int land_seq)
	{
		if(Heros != null)
		{
			// Every slot is cleared first, so slots with no posted hero end up empty.
			for(int i = 0; i < Heros.Length; ++i)
			{
				if(Heros[i] != null)
				{
					Heros[i].SetEmpty();
				}
			}
		}

		// Heroes posted to this land are combined with temporary heroes for the land's type.
		List<tNewLandPostingHeroInfo> post_hero_info = cNewLandManager.Instance.GetLandPostHeroWithTempHero (cNewLandManager.Instance.GetMyPostingHeroWithLandSeq (land_seq),mNewLandInfo.land_type);
		if(post_hero_info != null)
		{
			for(int i = 0; i < post_hero_info.Count; ++i)
			{
				if(post_hero_info[i] != null)
				{
					int slot_no = post_hero_info[i].slot_no;
					// Slot numbers outside the Heros array are ignored.
					if(slot_no >= 0 && slot_no < Heros.Length)
					{
                        Heros[slot_no].SetHero(post_hero_info[i].hero_info_no, post_hero_info[i].hero_level, post_hero_info[i].hero_strengthen, (post_hero_info[i].is_leader == 1), (post_hero_info[i].is_TempHero),post_hero_info[i].costume_info_no);					
					}
				}
			}
		}
	}
	
	public void SetMercenary(int land_seq)
	{
        //고용병 정보
        List<tNewLandHireSoldierInfo> hire_hero_infos = cNewLandManager.Instance.GetMyHireSoldierWithLandSeq(land_seq);
        // When there is no hired mercenary, the buy button is shown and the mercenary slot and its
        // counter are hidden.
        if(hire_hero_infos == null || hire_hero_infos.Count == 0)
        {
            BuyMercenary.SetActive(true);
            Mercenary.SetEmpty();
            Mercenary.gameObject.SetActive(false);
			RemainSoldierCount.gameObject.SetActive(false);
        }
        else
        {
			RemainSoldierCount.gameObject.SetActive(true);

			BuyMercenary.SetActive(false);
			Mercenary.gameObject.SetActive(true);
          
            //용병은 대표 1명만 대여 가능 한것 같음.
            int hire_index = 0;
           
			// Only the first hire entry is shown. It is always displayed as a leader and never as
			// a temporary hero.
			Mercenary.SetHero(hire_hero_infos[hire_index].hero_info.hero_info_no, hire_hero_infos[hire_index].hero_info.LevelInfo.Level,hire_hero_infos[hire_index].hero_info.UpgradeLevelInfo.mCurrStrengthenLevel, true, false,hire_hero_infos[hire_index].hero_info.CostumeInfo.costume_info_no);
			// Shows the uses left in one colour, then a slash and the maximum soldier count in
			// another.
			RemainSoldierCount.text = ("<FFCC00>" + hire_hero_infos[hire_index].left_use_cnt + "<FFFFFF>/" + NewLandDefine.MAX_SOLDIER_COUNT);


        }

	}
}
