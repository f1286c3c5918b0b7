/*
 * Builds the game's data tables by running a queue of table readers against the "db" asset bundle.
 * Prepare must run first: it loads the loading-message formats, creates one reader per table with
 * that table's object from the owned DBData as its target, and resets the counters. Load is a
 * coroutine that dequeues readers in the order they were enqueued, runs one per frame, updates an
 * optional label with a two-phase percentage, and calls onLoadComplete once the queue is empty.
 * Callers read the filled tables through Data, which returns the same DBData the readers write
 * into.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DBReaderManager
{
	/// <summary>
	/// Message formats taken from the Text/ABLoadText asset; Load uses index 0 for the first half
	/// of the readers and index 1 for the second, so the asset must yield at least two
	/// '|'-separated entries.
	/// </summary>
	string[] str_Loading;
	public delegate void LoadComplete();
	/// <summary>
	/// Invoked at the end of Load without a null check, so assign it before starting the coroutine.
	/// </summary>
	public LoadComplete onLoadComplete;

	/// <summary>
	/// Created with the manager, and never replaced in the code shown, so the table objects handed
	/// to readers in Prepare are the same ones exposed by Data.
	/// </summary>
	private DBData mData = new DBData();
	public DBData Data
	{
		get { return mData; }
	}

	private int _total = 0;
	private int _readed = 0;
	/// <summary>
	/// Pending readers, first in first out; created in Prepare, drained by Load.
	/// </summary>
	private Queue<IDBReader> _list;

	/// <summary>
	/// Whole-number percentage of readers finished, based on the counts set in Prepare, for example
	/// 8 of 11 read gives 800 / 11 = 72; returns 0 before Prepare so it never divides by zero.
	/// </summary>
	public int progress
	{
		get
		{
			if(_total == 0) return 0;
			return (100 * _readed) / _total;
		}
	}

	/// <summary>
	/// Must be called before Load, because Load reads _list and str_Loading without checking for
	/// null.
	/// </summary>
	public void Prepare()
	{
		// 주로 string을 불러오는 UI 불러들이기.
		TextAsset text = Resources.Load("Text/ABLoadText") as TextAsset;
		str_Loading = text.text.Split('|');

		_list = new Queue<IDBReader>();
		// Each reader receives one table object from mData and, when run, fills that object. Later
		// in the queue, the story readers are created twice, with argument 1 for the Tuto tables
		// and 99 for the Event tables, each writing into its own table. The queue runs in the
		// order shown, so moving a line changes when that table is read.
		_list.Enqueue(new DBReaderProtocolDesc(mData.mProtocolDesc));
		_list.Enqueue(new DBReaderLevelUpExp(mData.mLevelUpExp));
		_list.Enqueue(new DBReaderLevelUpParttern(mData.mLevelUpParttern));
		_list.Enqueue(new DBReaderAdditive(mData.mAdditives));
		_list.Enqueue(new DBReaderAdditiveInfo(mData.mAdditiveInfo));
		_list.Enqueue(new DBReaderAdditiveInfoUp(mData.mAdditiveInfoUp));
		_list.Enqueue(new DBReaderSkillUp(mData.mSkillUp));
		_list.Enqueue(new DBReaderSkill(mData.mSkills));
		_list.Enqueue(new DBReaderItem(mData.mItems));
		_list.Enqueue(new DBReaderItemBoxInfo(mData.mItemBox));
		_list.Enqueue(new DBReaderLord(mData.mLords));
		_list.Enqueue(new DBReaderHeroSkill(mData.mHeroSkills));
		_list.Enqueue(new DBReaderHero(mData.mHeros));
		_list.Enqueue(new DBReaderHugeBoss(mData.mHugeBoss));
		_list.Enqueue(new DBReaderEquip(mData.mEquip));
		_list.Enqueue(new DBReaderConstant(mData.mConstant));
		_list.Enqueue(new DBReaderComboSkill(mData.mComboSkill));
		_list.Enqueue(new DBReaderAIAttack(mData.mAIAttack));
		_list.Enqueue(new DBReaderAIBuff(mData.mAIBuff));
		_list.Enqueue(new DBReaderAIDebuff(mData.mAIDebuff));
		_list.Enqueue(new DBReaderWave(mData.mWaves));
		_list.Enqueue(new DBReaderStage(mData.mStages));
		_list.Enqueue(new DBReaderHeroEvo(mData.mHeroEvo));
		_list.Enqueue(new DBReaderField(mData.mField));
		_list.Enqueue(new DBReaderAchieve(mData.mAchieve));
		_list.Enqueue(new DBReaderRankingRewardInfo(mData.mRankingRewardInfo));
		_list.Enqueue(new DBReaderRewardItemInfo(mData.mRewardItemInfo));
		_list.Enqueue(new DBReaderMonBook(mData.mMonBook));
		_list.Enqueue(new DBReaderExplore(mData.mExplore));
		//string
		_list.Enqueue(new DBReaderString(mData.mString));
		//bad word
		_list.Enqueue(new DBReaderBadWord(mData.mBadword));
		//chat bad word
		_list.Enqueue(new DBReaderBadWordChat(mData.mBadwordChat));
		//tip
		_list.Enqueue(new DBReaderTIP(mData.mTip));
		//pplmer
		_list.Enqueue(new DBReaderPPLMer(mData.mPPLMer));
		//talent
		_list.Enqueue(new DBReaderTalent(mData.mTalent));
		//command
		_list.Enqueue(new DBReaderCommand(mData.mCommand));

		_list.Enqueue(new DBReaderSummonHeroInfo(mData.mSummonHeroInfo));
		//animation event
		_list.Enqueue(new DBReaderAnimationEvent(mData.mAnimationEvent));
		//shop
		_list.Enqueue(new DBReaderShop(mData.mShop));
		//trade shop
		_list.Enqueue(new DBReaderTradeShop(mData.mTradeShop));
		// 구글플레이 업적.
		_list.Enqueue(new DBReaderGoogleAchievement(mData.mGoogleAchievement));
		//raid weapon
		_list.Enqueue(new cDBReaderRaidWeapon(mData.mRaidWeapon));
		//길드 레벨
		_list.Enqueue(new DBReaderGuildInfo(mData.mGuildInfo));
		//길드 출석 보상
		_list.Enqueue(new DBReaderGuildAttendanceRewardInfo(mData.mGuildAttendanceRewardInfo));
		//보스배틀 보상
		_list.Enqueue(new DBReaderBossBattleInfo(mData.mBossBattleInfo));
		//괴수
		_list.Enqueue(new DBReaderMal(mData.mMal));
		//괴수 
		_list.Enqueue(new DBReaderMalTable(mData.mMalTable));
		//도우미
		_list.Enqueue(new DBReaderBattleSupport(mData.mBattleSupport));
		//공성전
		_list.Enqueue(new DBReaderSiegeInfo(mData.mSiegeInfo));
		//공성전 보상
		_list.Enqueue(new DBReaderSiegeRewardInfo(mData.mSiegeRewardInfo));
		//면역 테이블
		_list.Enqueue(new DBReaderImmuneType(mData.mImmuneType));
		//장군의 길
		_list.Enqueue(new DBReaderJanggumai(mData.mJanggumai));
		//장군의 길 목표처리
		_list.Enqueue(new DBReaderJanggumaiTargetInfo(mData.mJanggumaiTargetInfo));
		//장군의 길 순위별
		_list.Enqueue(new DBReaderScoreRewardInfo(mData.mScoreRewardInfo));
		//튜토리얼 오프닝
		_list.Enqueue(new DBReaderTutorialOpening(mData.mTutorialOpening));
		//튜토리얼 그룹
		_list.Enqueue(new DBReaderTutorialGroup(mData.mTutorialGroup));
		// 튜토리얼
		_list.Enqueue(new DBReaderTutorial(mData.mTutorial));
		//skybox
		_list.Enqueue(new DBReaderBattleSkybox(mData.mBattleSkybox));
		//recipe
		_list.Enqueue(new DBReaderEquipRecipe(mData.mEquipRecipe));

		_list.Enqueue(new DBReaderMission(mData.mMission));

		// mission type
		_list.Enqueue(new DBReaderMissionType1(mData.mMissionType1));
		_list.Enqueue(new DBReaderMissionType2(mData.mMissionType2));
		_list.Enqueue(new DBReaderMissionType3(mData.mMissionType3));
		_list.Enqueue(new DBReaderMissionType4(mData.mMissionType4));
		_list.Enqueue(new DBReaderMissionType5(mData.mMissionType5));
		_list.Enqueue(new DBReaderMissionType6(mData.mMissionType6));
		_list.Enqueue(new DBReaderMissionType7(mData.mMissionType7));
		_list.Enqueue(new DBReaderMissionType8(mData.mMissionType8));
		_list.Enqueue(new DBReaderMissionType9(mData.mMissionType9));
		_list.Enqueue(new DBReaderMissionType10(mData.mMissionType10));
		_list.Enqueue(new DBReaderMissionType11(mData.mMissionType11));
		_list.Enqueue(new DBReaderMissionType12(mData.mMissionType12));
		//Hero Effect Data
		_list.Enqueue(new DBReaderHeroEffectData(mData.mHeroEffectData));
		// Hero Posting Data
		_list.Enqueue(new DBReaderTempPostingHero(mData.mTempPostingHero));
		
		//sound
		_list.Enqueue(new DBReaderSound(mData.mSound));
		_list.Enqueue(new DBReaderSceneSound(mData.mSceneSound));
		_list.Enqueue(new DBReaderPopupSound(mData.mPopupSound));
		_list.Enqueue(new DBReaderButtonSound(mData.mButtonSound));
		
		_list.Enqueue(new DBReaderSkillLevelUpInfo(mData.mSkillLevelUpInfo));
		_list.Enqueue(new DBReaderExperienceFriendInfo(mData.mExperienceFriendInfo));
		
		_list.Enqueue(new DBReaderExtraBehaviour(mData.mExtraBehaviour));

		//story
		// 튜토리얼 그룹
		_list.Enqueue(new DBReaderStoryGroup(mData.mStoryGroupTuto, 1)); 
		// 튜토리얼 그룹 일반
		_list.Enqueue(new DBReaderStoryNormal(mData.mStoryNormalTuto, 1)); 
		// 튜토리얼 그룹 편지
		_list.Enqueue(new DBReaderStoryLetter(mData.mStoryLetterTuto, 1));
		// 튜토리얼 그룹 나레이션
		_list.Enqueue(new DBReaderStoryNarration(mData.mStoryNarrationTuto, 1));
		
		// 이벤트 그룹
		_list.Enqueue(new DBReaderStoryGroup(mData.mStoryGroupEvent, 99)); 
		// 이벤트 그룹 일반
		_list.Enqueue(new DBReaderStoryNormal(mData.mStoryNormalEvent, 99)); 
		// 이벤트 그룹 편지
		_list.Enqueue(new DBReaderStoryLetter(mData.mStoryLetterEvent, 99));
		// 이벤트 그룹 나레이션
		_list.Enqueue(new DBReaderStoryNarration(mData.mStoryNarrationEvent, 99));
		
		// 커스텀 모션
		_list.Enqueue(new DBReaderCustomMotionInfo(mData.mCustomMotionInfo));
		_list.Enqueue(new DBReaderCustomClipInfo(mData.mCustomClipInfo));
		
		// 메뉴 잠금
		_list.Enqueue(new DBReaderLockMenu(mData.mLockMenuInfo));
		
		// 스테이지 이펙트
		_list.Enqueue(new DBReaderStageEffectInfo(mData.mStageEffectInfo));

		//무한의 시련 
		_list.Enqueue(new DBReaderInfiniteOrdeal(mData.mInfiniteOrdeal));

		//무한의 도전
		_list.Enqueue(new DBReaderInfiniteChallenge(mData.mInfiniteChallenge));

		// 모션 카메라
		_list.Enqueue(new DBReaderMotionCamera(mData.mMotionCamera));

		// Vip 레벨
		_list.Enqueue(new DBReaderVipLevelInfo(mData.mVipLevelInfo));

		// Vip 보너스 
		_list.Enqueue(new DBReaderVipBonusInfo(mData.mVipBonusInfo));

		// 아이템 교환소 
		_list.Enqueue(new DBReaderItemExchangeInfo(mData.mItemExchangeInfo));

		// 신수의 탑 보상 리스트 
		_list.Enqueue(new DBReaderLandTowerInfo(mData.mLandTowerInfo));

		// 성채
		_list.Enqueue(new DBReaderHomeLandInfo(mData.mHomeLandInfo));

		// 성채 단계
		_list.Enqueue(new DBReaderHomeLandUpgradeInfo(mData.mHomeLandUpgradeInfo));

		_list.Enqueue(new DBReaderLandBonusRewardInfo(mData.mLandBonusRewardInfo));
		// 이벤트 성채
		_list.Enqueue(new DBReaderEventHomeLandInfo(mData.mEventHomeLandInfo));
		// 네비 공지
		_list.Enqueue(new DBReaderNoticeNavi(mData.mNoticeNavi));

		// 도움말
		_list.Enqueue(new DBReaderHelp(mData.mHelp));

		// NPC 의상
		_list.Enqueue(new DBReaderCostume(mData.mCostume));
		// NPC 의상 패키지
		_list.Enqueue(new DBReaderCostumePackage(mData.mCostumePackage));
		// NPC 의상 패키지 아이템
		_list.Enqueue(new DBReaderCostumePackageItem(mData.mCostumePackageItem));

		// NPC 가챠 선택
		_list.Enqueue(new DBReaderGachaSelect(mData.mGachaSelect));

		// 상점 아이템
		_list.Enqueue(new DBReaderShopItem(mData.mShopItem));

		// 길드 성채
		_list.Enqueue(new DBReaderGuildCastleInfo(mData.mGuildCastleInfo));
		// 길드 성채 꾸미기 공간 확장
		_list.Enqueue(new DBReaderGuildCastleSpaceInfo(mData.mGuildCastleSpaceInfo));
		// 돌팔매 놀이
		_list.Enqueue(new DBReaderSocketInfo(mData.mSocketInfo));

		// 장군의 길 잭팟 보상
		_list.Enqueue(new DBReaderJumpingReward(mData.mJumpingReward));
		
		// Resetting here lets a new Prepare start progress from zero, because Load never resets
		// _readed.
		_readed = 0;
		_total = _list.Count;
	}

	/// <summary>
	/// Coroutine, run with StartCoroutine. mMessage is optional; when it is null the tables still
	/// load, just without text updates.
	/// </summary>
	public IEnumerator Load(UILabel mMessage = null)
	{
		int nMaxPercent = 100;
		// One bundle operation is shared by every reader's Read call.
		AssetBundleOperation loader = AssetBundleManager.Instance.GetAssetBundleOperation("db");
		
		// Splits the reader count into two phases, each shown as 0 to 100 percent; with 11
		// readers, max1 = 5 and max2 = 6.
		int max = _list.Count;
		int max1 = max / 2;
		int max2 = max - max1;
		
		// If Load runs again after the queue is empty, max is 0, this loop is skipped (so no
		// division by zero), and the final message and completion callback still run.
		while(_list.Count > 0)
		{
			IDBReader _reader = _list.Dequeue();
			// Read runs inside this frame; only after it returns does the counter advance.
			_reader.Read(loader);
			_readed ++;
			// Yields one frame per table so the loading screen can redraw between reads.
			yield return 0;

			if (mMessage != null)
			{
				// After reader 3 of 11 this shows format 0 with 3 * 100 / 5 = 60; after reader 8
				// it shows format 1 with (8 - 5) * 100 / 6 = 50.
				if (_readed <= max1)
				{
					mMessage.text = string.Format(str_Loading[0], (_readed * nMaxPercent) / max1);
				}
				else
				{
					mMessage.text = string.Format(str_Loading[1], ((_readed - max1) * nMaxPercent) / max2);
				}
			}
		}
		
		if (mMessage != null)
		{
			// Forces the label to the second phase at 100, even if integer division left it just
			// below that.
			mMessage.text = string.Format(str_Loading[1], nMaxPercent);
		}

		// Gives the UI one more frame to show the final message before the completion callback
		// runs.
		yield return 0;
		
		// Always true once the loop has drained the queue, so onLoadComplete is reached after
		// every full pass.
		if (_list.Count == 0)
		{
			onLoadComplete();
		}
	}
}
