/*
 * Drives one stage marker on the world map. setData reads the stage at an index of a
 * c3DMapWorldItem's StageList and fills in the stars, name and first-clear reward. It also spawns
 * a lock, stand, on or clear effect, depending on whether the stage is open and whether the user's
 * actor stands on it. For boss and secret stage types it loads a boss actor and places it under
 * the marker's position object, and Update then makes that actor attack at random intervals while
 * mbActorAni is set. Effects are tracked both here and in the cBattleField's mEffectObjectsList,
 * and UnLoadBossActor releases the actor through cActorManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class c3DMapStageInfoItem : MonoBehaviour
{
	/// <summary>
	/// One sprite per possible star; setData shows only the first bestStarCnt of them.
	/// </summary>
	public UISprite[] mSprStar = new UISprite[3];

	public GameObject mTouchObject;

	public GameObject mUIObject;

	public GameObject mFirstClearInfoObject;

	public UILabel mLblFirstClearInfo;

	public UISprite mSprFirstClearInfoIcon;

	public GameObject mFirstClearItemObject;

	public UISprite mSprBoss;

	public UILabel mLblName;

	public UISprite mSprMissionIcon;

	public UISprite mSprFocus;

	[HideInInspector]
	public DataFormStage mForm;

	[HideInInspector]
	public int mWorldNo;

	[HideInInspector]
	public int mFieldInfoNo;

	private cBattleField mMain;

	private cActorManager mActorManager;

	private cActor mBossActor;

	[HideInInspector]
	public GameObject mActorPosObject;

	private bool mbActorAni;

	[HideInInspector]
	public bool mbOpenStage;

	private int mActTime;

	private int mRandTime;

	private c3DMapWorldItem mCurrentWorldItem;

	private cFieldScrollMap3D mFieldScrollMap3D;

	private List<GameObject> mEffectList;

	private GameObject mEffectClear;

	/// <summary>
	/// Null until setData creates a boss actor, and null again after UnLoadBossActor.
	/// </summary>
	public cActor Actor
	{
		get
		{
			return this.mBossActor;
		}
	}

	/// <summary>
	/// Replays an attack whenever more than mRandTime has passed on cTime.Now_Unix since the last
	/// one. Both fields start at zero, so the first attack fires on the first frame after
	/// mbActorAni becomes true.
	/// </summary>
	private void Update()
	{
		if (this.mBossActor != null && this.mbActorAni && cTime.Now_Unix - this.mActTime > this.mRandTime)
		{
			this.mActTime = cTime.Now_Unix;
			// The integer overload of Range excludes its upper bound, so the next wait is 3 to 9.
			this.mRandTime = UnityEngine.Random.Range(3, 10);
			this.mBossActor.Attack(false, false);
			// Queues AttackNormalNoCri through AnimReserv, timed by the length of the attack
			// animation just started.
			this.mBossActor.AnimReserv(this.mBossActor.GetCurrentAnimationTime(), new cActor.AnimationFunc(this.mBossActor.AttackNormalNoCri));
		}
	}

	/// <summary>
	/// Instantiates the named effect prefab under _ParentObj with shadows off and the layer of
	/// _layerObj. Returns null without creating anything when the parent is missing.
	/// </summary>
	private GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj)
	{
		if (_ParentObj == null)
		{
			return null;
		}
		if (this.mEffectList == null)
		{
			this.mEffectList = new List<GameObject>();
		}
		GameObject prefab = cEffectManager.GetEffect(Eff_Name);
		GameObject effect_obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Util.offShadows(effect_obj);
		effect_obj.SetActive(true);
		NGUITools.SetLayer(effect_obj, _layerObj.layer);
		effect_obj.transform.parent = _ParentObj.transform;
		// 2D map markers get a raised offset and an explicit scale; 3D markers keep the prefab's
		// scale with only a small lift.
		if (this.mFieldScrollMap3D.m_Is2DMap)
		{
			effect_obj.transform.localPosition = new Vector3(0f, 6f, 0f);
			effect_obj.transform.localScale = new Vector3(160f, 366f, 120f);
		}
		else
		{
			effect_obj.transform.localPosition = new Vector3(0f, 0.03f, 0f);
		}
		// The effect is registered in both lists so the battle field and this item can each reach
		// the instance.
		this.mMain.mEffectObjectsList.Add(effect_obj);
		this.mEffectList.Add(effect_obj);
		return effect_obj;
	}

	/// <summary>
	/// idx indexes world_item.StageList, so world_item must already have run its own setData. The
	/// first-clear reward is shown when the user's actor stands here or the stage is locked. An
	/// open stage without the actor gets the stand effect, plus a clear effect for ten seconds if
	/// it is the highest stage.
	/// </summary>
	public void setData(cBattleField main, cFieldScrollMap3D fieldScrollMap3D, GameObject layerObject, GameObject actor_pos, int idx, c3DMapWorldItem world_item, bool isUserActor, bool bAllClear)
	{
		this.mCurrentWorldItem = world_item;
		this.mFieldScrollMap3D = fieldScrollMap3D;
		int worldNo = this.mCurrentWorldItem.mWorldNo;
		int fieldInfoNo = this.mCurrentWorldItem.mFieldInfoNo;
		DataFormStage dataFormStage = this.mCurrentWorldItem.StageList[idx];
		this.showUI(true);
		this.mMain = main;
		this.mActorPosObject = actor_pos;
		this.mWorldNo = worldNo;
		this.mFieldInfoNo = fieldInfoNo;
		this.mForm = dataFormStage;
		if (this.mSprMissionIcon != null)
		{
			this.mSprMissionIcon.gameObject.SetActive(false);
		}
		for (int i = 0; i < this.mSprStar.Length; i++)
		{
			// Example: bestStarCnt 2 turns on stars 0 and 1 and hides star 2.
			this.mSprStar[i].gameObject.SetActive(i < this.mForm.bestStarCnt);
		}
		this.mLblName.text = this.mForm.stage_name;
		this.mbOpenStage = GlobalData.Instance.UserInfo.mField.IsOpenStage(dataFormStage);
		bool isHighestStage = cFieldData.mHighestStageNo == this.mForm.stage_info_no;
		bool showFirstClearInfo = false;
		if (this.mFieldScrollMap3D.m_Is2DMap)
		{
			// Arrival is cleared first and set again below only for an open stage the user's actor
			// is not on.
			cField2DCircles circles = actor_pos.GetComponent<cField2DCircles>();
			if (circles != null)
			{
				circles.SetArrival(false);
			}
		}
		if (this.mbOpenStage)
		{
			if (isUserActor)
			{
				this.MakeEffect("ui_fieldmap_stone_CHA_on", layerObject, actor_pos);
				showFirstClearInfo = true;
			}
			else
			{
				this.MakeEffect("ui_fieldmap_stone_CHA_stand", layerObject, actor_pos);
				if (isHighestStage)
				{
					this.mEffectClear = this.MakeEffect("ui_fieldmap_stone_clear", layerObject, actor_pos);
					// Invoke finds the method by its name string, so renaming removeEffectClear
					// silently stops this cleanup.
					base.Invoke("removeEffectClear", 10f);
				}
				if (this.mFieldScrollMap3D.m_Is2DMap)
				{
					cField2DCircles arrivalCircles = actor_pos.GetComponent<cField2DCircles>();
					if (arrivalCircles != null)
					{
						arrivalCircles.SetArrival(true);
					}
				}
			}
		}
		else
		{
			this.MakeEffect("ui_fieldmap_stone_lock", layerObject, actor_pos);
			showFirstClearInfo = true;
		}
		if (showFirstClearInfo)
		{
			int firstClearItemInfoNo = dataFormStage.firstClearItemInfoNo;
			int firstClearItemCnt = dataFormStage.firstClearItemCnt;
			DataFormItem dataFormItem = GameData.Instance.mItems.Get(firstClearItemInfoNo);
			if (dataFormItem == null)
			{
				this.mLblFirstClearInfo.text = string.Empty;
				this.mSprFirstClearInfoIcon.spriteName = string.Empty;
				this.mFirstClearItemObject.SetActive(false);
			}
			else
			{
				string infoText = string.Empty;
				// A count of 0 leaves the label empty while the icon still shows. Example: count 2
				// with item_amount 500 gives 1000, passed to GetCommaNumber with "," and 3, e.g.
				// x1,000.
				if (firstClearItemCnt > 0)
				{
					infoText += "x" + UIUtil.GetCommaNumber(firstClearItemCnt * dataFormItem.item_amount, ",", 3);
				}
				this.mLblFirstClearInfo.text = infoText;
				this.mSprFirstClearInfoIcon.spriteName = dataFormItem.icon;
				this.mSprFirstClearInfoIcon.MakePixelPerfect();
				this.mSprFirstClearInfoIcon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				this.mFirstClearItemObject.SetActive(true);
			}
		}
		this.mSprBoss.gameObject.SetActive(LocalDefine.IsBossStage(this.mForm.type));
		// Only boss and secret types get an actor. Heroes in IsBossDragon's list are skipped,
		// which leaves mBossActor null so Update never animates.
		if (this.isActor())
		{
			DataFormHero bossDataForm = this.getBossDataForm();
			if (!this.IsBossDragon(bossDataForm.heroInfoNo))
			{
				this.mActorManager = cActorManager.Instance;
				this.mActorManager.LoadActorImmediately(bossDataForm, cHeroInfo.EBossType.Normal, 0);
				this.mBossActor = this.mActorManager.MakeActor(bossDataForm, cHeroInfo.EBossType.Normal, 0, false);
				GlobalData.SetHeroDefaultShader(this.mBossActor);
				this.mBossActor.gameObject.transform.parent = this.mActorPosObject.transform;
				// Character 1155 gets a negative x scale, mirroring it, in both map modes.
				if (bossDataForm.character_no == 1155)
				{
					this.mBossActor.gameObject.transform.localPosition = new Vector3(isUserActor ? -0.3f : 0f, 0.08f, 0.05f);
					if (this.mFieldScrollMap3D.m_Is2DMap)
					{
						this.mBossActor.gameObject.transform.localScale = new Vector3(-70f, 70f, 70f);
					}
					else
					{
						this.mBossActor.gameObject.transform.localScale = new Vector3(-0.4f, 0.4f, 0.4f);
					}
				}
				else if (this.mFieldScrollMap3D.m_Is2DMap)
				{
					// isUserActor shifts the boss to negative x: -30 on the 2D map, -0.3 in 3D.
					this.mBossActor.gameObject.transform.localPosition = new Vector3(isUserActor ? -30f : 0f, 0.08f, -25f);
					this.mBossActor.gameObject.transform.localScale = new Vector3(70f, 70f, 70f);
				}
				else
				{
					this.mBossActor.gameObject.transform.localPosition = new Vector3(isUserActor ? -0.3f : 0f, 0.08f, 0.05f);
					this.mBossActor.gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
				}
				this.mBossActor.gameObject.transform.Rotate(new Vector3(-50f, 180f, 0f));
				// Idle attacks run only when the stage is not secret or the world is all clear,
				// and the stage is not an open one already cleared. Cleared open stages play Tired
				// and get no attack loop.
				this.mbActorAni = false;
				if (!LocalDefine.IsSecretStage(world_item.StageList[idx].type) || bAllClear)
				{
					if (this.mbOpenStage && dataFormStage.clearCnt > 0)
					{
						this.mBossActor.Tired(false);
						this.mbActorAni = false;
					}
					else
					{
						this.mbActorAni = true;
					}
				}
			}
		}
		if (LocalDefine.IsSecretStage(world_item.StageList[idx].type))
		{
			this.setAllClear(bAllClear);
		}
	}

	/// <summary>
	/// Hero info numbers in this list never get a map actor.
	/// </summary>
	private bool IsBossDragon(int hero_info_no)
	{
		int[] dragonHeroInfoNos = new int[]
		{
			111022,
			111191,
			111202
		};
		for (int i = 0; i < dragonHeroInfoNos.Length; i++)
		{
			if (dragonHeroInfoNos[i] == hero_info_no)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Called by name from the Invoke in setData. Resetting the field to null makes a second call
	/// harmless.
	/// </summary>
	private void removeEffectClear()
	{
		if (this.mEffectClear != null)
		{
			UnityEngine.Object.Destroy(this.mEffectClear);
			this.mEffectClear = null;
		}
	}

	public void setAllClear(bool bShow)
	{
	}

	/// <summary>
	/// The main UI and the first-clear object are always toggled opposite to each other.
	/// </summary>
	public void showUI(bool bShow)
	{
		this.mUIObject.SetActive(bShow);
		this.mFirstClearInfoObject.SetActive(!bShow);
	}

	/// <summary>
	/// Scans waves in order and returns the first monster whose id exceeds 100000. When no wave has
	/// one, hero 1001 is returned instead.
	/// </summary>
	private DataFormHero getBossDataForm()
	{
		for (int i = 0; i < this.mForm.waveCnt; i++)
		{
			DataFormWave wave = GameData.Instance.mWaves.GetWave(this.mForm.waves[i]);
			for (int j = 0; j < wave.mons.Length; j++)
			{
				if (wave.mons[j] > 100000)
				{
					return GameData.Instance.mHeros.GetHero(wave.mons[j]);
				}
			}
		}
		return GameData.Instance.mHeros.GetHero(1001);
	}

	/// <summary>
	/// The manager is fetched here because setData only sets it when a boss actor was made.
	/// Clearing mBossActor stops Update and makes later calls do nothing.
	/// </summary>
	public void UnLoadBossActor()
	{
		if (this.mActorManager == null)
		{
			this.mActorManager = cActorManager.Instance;
		}
		if (this.mBossActor != null && this.mBossActor.HeroInfo != null)
		{
			this.mActorManager.UnloadActor(this.mBossActor.HeroInfo.hero_data, this.mBossActor.HeroInfo.CostumeInfo.costume_info_no);
			UnityEngine.Object.Destroy(this.mBossActor.gameObject);
			this.mBossActor = null;
		}
	}

	public bool isNormal()
	{
		int type = this.mForm.type;
		return type == 1 || type == 71 || type == 81 || type == 91;
	}

	public bool isBoss()
	{
		int type = this.mForm.type;
		return type == 2 || type == 4 || type == 72 || type == 73 || type == 82 || type == 83 || type == 92 || type == 93;
	}

	/// <summary>
	/// Every small-boss type is also in isBoss, so isBoss covers both.
	/// </summary>
	public bool isSmallBoss()
	{
		int type = this.mForm.type;
		return type == 4 || type == 72 || type == 82 || type == 92;
	}

	public bool isSceret()
	{
		int type = this.mForm.type;
		return type == 3 || type == 74 || type == 84 || type == 94;
	}

	/// <summary>
	/// setData uses this to decide whether a boss actor is built.
	/// </summary>
	public bool isActor()
	{
		return this.isBoss() || this.isSceret();
	}

	/// <summary>
	/// Hands this item, its world number and its stage form to the battle field's selectStage.
	/// </summary>
	private void doSelectItem()
	{
		this.mMain.selectStage(this, this.mWorldNo, this.mForm);
	}
}
