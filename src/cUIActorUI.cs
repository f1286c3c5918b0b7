/*
 * Keeps a floating status display over one battle actor. Each LateUpdate projects the actor's head
 * point from the battle camera into the HUD camera, decides whether the HP objects show, and
 * refreshes the HP bar at most every 0.1 seconds. SetHero wires in the hero and actor and seeds
 * level, experience, element icon and the additive-icon mode; Billboard reads the actor transform
 * that SetHero stores. Experience changes either step through levels at once or run an iTween
 * whose per-step callback re-enters SetExp, with IsUpdateUI held false until the tween completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIActorUI : MonoBehaviour
{
    /// <summary>
    /// UpdateValue accumulates frame time and only rewrites the HP bar once this much has built up,
    /// so the bar refreshes about ten times a second.
    /// </summary>
    private const float UpdateDelay = 0.1f;
    /// <summary>
    /// Upper bound GetCellWidth applies to the count before dividing.
    /// </summary>
    private const int VISIBLE_ICON_COUNT = 4;

    #region Variables
    public UISprite TypeIcon;
    public UISprite UpgradeTypeIcon;
    public UISprite UpgradeFrame;
    public UILabel Level;
    public UIProgressBar HPBar;
    public UIProgressBar ExpBar;

    // Setter로 받아온다.
    private cHeroInfo mHero;
    public cActor Actor;
    Camera mBattleCamera;
    Camera mUICamera;
    /// <summary>
    /// Offset from the actor's origin to its FreezeHeadnub, measured once in SetHero; Billboard
    /// adds it to the live actor position each frame, so it stays fixed afterwards.
    /// </summary>
    Vector3 HeadNubPosition;

    private float mUpdateTime = 0.0f;
    /// <summary>
    /// Cleared while an experience tween runs and set again by ExpUpdateComplete; while false,
    /// UpdateUI still toggles the HP objects but skips UpdateValue.
    /// </summary>
    public bool IsUpdateUI = true;
    public bool IsUpdateValue = true;
    
    /// <summary>
    /// Displayed level, never above the hero's MaxLevel because SetLevel clamps it.
    /// </summary>
    private int mLevel;

    /// <summary>
    /// These hold cumulative totals: mMaxExp is the total needed to leave mLevel,
    /// mCurrentLevelMinExp the total at which the level began, mExp the shown total capped at
    /// mMaxExp, and mCurrentLevelExp its progress inside the level.
    /// </summary>
    private int mExp;
    private int mMaxExp;
    private int mCurrentLevelExp;
    private int mCurrentLevelMinExp;

	public static Vector3 ActorUIWorldPosition = new Vector3(0.0f, 0.5f, 0.0f);
	public static Vector3 ActorUILocalPosition = new Vector3(60, 220, -18);

	/// <summary>
	/// One instance is reused for every experience notification; SetExpBar overwrites it through
	/// Set before each Notify.
	/// </summary>
	cHeroExpChange mHeroExpChangeParam = new cHeroExpChange();
	
    public GameObject[] HPChangeShowObjects = null;
    /// <summary>
    /// Time.time of the last HP bar change; UpdateUI keeps the HP objects visible for 2.5 seconds
    /// after it.
    /// </summary>
    float mLastChangeTime = 0.0f;

    public GameObject CastUI = null;
    public UISlider CastProgress = null;
    public GameObject CastEffect = null;

	public GameObject AddtiveIcons = null;
	/// <summary>
	/// Sprite names in display order; entry i goes to child i of AddtiveIcons, and the same name
	/// may appear twice.
	/// </summary>
	List<string> mListAddtiveIcon = new List<string>();
    
    Transform mActorTransform;
    Transform mTransform;
    #endregion

    void Start()
    {
        // The cast display starts hidden and only ShowCastUI(true) brings it back.
        CastUI.gameObject.SetActive(false);
        mTransform = transform;
    }

    /// <summary>
    /// Runs after every Update in the frame, so the projection uses the actor's position after this
    /// frame's movement.
    /// </summary>
    void LateUpdate()
    {
        Billboard();
        UpdateUI();
    }
	/// <summary>
	/// Turning the all-info mode on redraws the strip at once; turning it off leaves hiding to the
	/// next UpdateUI pass, which sets AddtiveIcons inactive.
	/// </summary>
	public void ShowAddtiveIcon(bool bShow)
	{
		mIsAllInfoShow = bShow;
		if (bShow == true)
		{
			ShowUpdateHPObject(true);
		}
	}

	/// <summary>
	/// List edits redraw immediately only in all-info mode; otherwise they are stored and appear
	/// when the mode is next turned on.
	/// </summary>
	public void ResetAdditiveIcon()
	{
		mListAddtiveIcon.Clear();
		if (mIsAllInfoShow == true)
		{
			ShowUpdateHPObject(true);
		}
	}

	public void AddAddtiveIcon(string name)
	{
		mListAddtiveIcon.Add( name );
		if (mIsAllInfoShow == true)
		{
			ShowUpdateHPObject(true);
		}
	}

	/// <summary>
	/// Removes only the first matching name, so a name added twice needs two removals.
	/// </summary>
	public void RemoveAddtiveIcon(string name)
	{
		mListAddtiveIcon.Remove( name );
		if (mIsAllInfoShow == true)
		{
			ShowUpdateHPObject(true);
		}
	}

	/// <summary>
	/// bShow drives the HP objects, but the icon strip follows mIsAllInfoShow either way. Children
	/// are filled by index: with three names and five children, children 0 to 2 get the names and 3
	/// and 4 are hidden; names beyond the child count are not shown.
	/// </summary>
	public void ShowUpdateHPObject(bool bShow)
	{
		for (int i = 0; i < HPChangeShowObjects.Length; i++)
		{
			HPChangeShowObjects[i].SetActive(bShow);
		} 

		AddtiveIcons.SetActive(mIsAllInfoShow);
		if (mIsAllInfoShow == false)
			return;

		for (int i = 0; i < AddtiveIcons.transform.childCount; i++)
		{
			if (mListAddtiveIcon.Count > i)
			{
				AddtiveIcons.transform.GetChild( i ).gameObject.SetActive( true );
				UISprite icon = AddtiveIcons.transform.GetChild( i ).GetComponent<UISprite>();
				icon.spriteName = mListAddtiveIcon[ i ];
			}
			else
			{
				AddtiveIcons.transform.GetChild( i ).gameObject.SetActive( false );
			}
		}
	}

    private void Billboard()
    {
        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            return;

        Camera battle = cBattleView.CurrentCamera;
        Camera ui = cUIBattleMain.stHudUICamera;
        if (battle == null || ui == null)
            return;

        // The viewport point keeps its depth from the battle camera in z, and ViewportToWorldPoint
        // reuses that depth in front of the HUD camera; copying the HUD camera's rotation keeps
        // the display facing it.
        Vector3 pos = mActorTransform.position + HeadNubPosition;

        // World -> View
        pos = battle.WorldToViewportPoint(pos);
        // View -> GUI
        pos = ui.ViewportToWorldPoint(pos);

        mTransform.position = pos;
        mTransform.rotation = ui.transform.rotation;
    }
	private	bool mIsAllInfoShow = false;

    /// <summary>
    /// Low HP forces the HP objects on unless the actor object is inactive or the hero is exiled.
    /// Otherwise they hide only when the experience bar is hidden and 2.5 seconds have passed since
    /// the last HP change: a change at 10.0 keeps them up through 12.5.
    /// </summary>
    private void UpdateUI()
    {
        if (mHero == null)
        {
            return;
        }

		bool bShowManual = false;
		if (mHero.status.HP_PERCENT < 30.0f)
		{
            bShowManual = true;
		}

        if (Actor.gameObject.activeSelf == false || mHero.IsExile == true)
		{
			bShowManual = false;
		}

        if (mIsAllInfoShow == false)
        {
			if (bShowManual == false && ExpBar.gameObject.activeSelf == false && (mLastChangeTime + 2.5f) < Time.time)
			{
				ShowUpdateHPObject(false);
			}
			else
			{
			    ShowUpdateHPObject(true);
            }
        }

        if (IsUpdateUI == false)
            return;

        UpdateValue();

    }

    /// <summary>
    /// The timer only advances on calls and resets to zero rather than keeping the remainder. The
    /// bar shows HP over MAX_HP as floats, e.g. 450 of 1000 gives 0.45, and any change restarts the
    /// 2.5-second visibility window.
    /// </summary>
    public void UpdateValue()
    {
        if (IsUpdateValue == false)
            return;

        mUpdateTime += Time.deltaTime;
        if (mUpdateTime < UpdateDelay)
            return;

        mUpdateTime = 0.0f;

        float value = (float)mHero.status.HP / mHero.status.MAX_HP;

        if (HPBar.value != value)
        {
            mLastChangeTime = Time.time;
        }
        
        HPBar.value = value;

    }

    /// <summary>
    /// SetLevel must run before SetExp, because the level-up loop in SetExp compares against the
    /// mMaxExp that SetLevel computes. Experience is applied at once without the effect, and the
    /// bar starts hidden. The icon mode comes from the battle controller and is forced off in a
    /// tutorial raid or when there is no controller.
    /// </summary>
    public void SetHero(cHeroInfo hero, cActor actor)
    {
        mHero = hero;
        Actor = actor;
		mActorTransform = Actor.transform;
	
		if( Actor != null )
		{
			// The head offset is taken in world space from where both transforms are at this
			// moment.
			Transform freezeHeadnub = actor.FreezeHeadnub;
			if( freezeHeadnub == null )
				HeadNubPosition = Vector3.zero;
			else
				HeadNubPosition = freezeHeadnub.position - mActorTransform.position;
		}
		else
		{
			HeadNubPosition = Vector3.zero;
		}

        SetLevel(mHero.LevelInfo.Level);
        SetExp(hero.LevelInfo.Exp, true, false);
        ShowExpBar(false);
        SetBattleType(hero.BattleType);

		if (cBattleView.ViewInstance.BattleController != null)
		{
	        if (cBattleView.ViewInstance.BattleController.Core is cBattleCoreTutorialRaid)
	        {
	            ShowAddtiveIcon(false);
	        }
	        else
	        {
	            ShowAddtiveIcon(cBattleView.ViewInstance.BattleController.ShowAddtiveIcon);
	        }
	    }
	    else
	    {
	        ShowAddtiveIcon(false);
	    }
	}

	/// <summary>
	/// Sets only the hero, the actor and a fixed level of 30, which SetLevel clamps to MaxLevel;
	/// experience, element icon, icon mode and head offset keep their earlier values.
	/// </summary>
	public void SetHeroSample(cHeroInfo hero, cActor actor)
	{
		mHero = hero;
		Actor = actor;

		SetLevel(30);
	}

    /// <summary>
    /// Both thresholds scale a table value by levelUpExpRate as a percentage and floor it: a rate
    /// of 120 and a table value of 500 give 600. The lower threshold uses the entry for the
    /// argument minus one, the upper one the clamped level. The hero's observers then receive the
    /// new level.
    /// </summary>
    public void SetLevel(int level)
    {
        mLevel = Mathf.Min(mHero.LevelInfo.MaxLevel, level);
		Level.text = mLevel.ToString();

		int rate = mHero.hero_data.levelUpExpRate;
		float levelUpRate = rate * 0.01f;
        mMaxExp = Mathf.FloorToInt(GameData.Instance.mLevelUpExp.Get(mLevel) * levelUpRate);
        mCurrentLevelMinExp = Mathf.FloorToInt(GameData.Instance.mLevelUpExp.Get(level - 1) * levelUpRate);

        mHero.Notify(new cHeroLevelChange().Set(mLevel));
    }

    /// <summary>
    /// Caps the total at mMaxExp and measures progress from the level's start: with bounds 300 and
    /// 600, an input of 450 gives mExp 450 and mCurrentLevelExp 150, and 700 gives 600 and 300.
    /// </summary>
    public void CalcExp(int exp)
    {
        int experience = LocalDefine.GetHeroLevel(exp, mHero.hero_data.levelUpExpRate);
        if (mHero.IsEnemy == false && experience > mHero.LevelInfo.MaxLevel)
        {
            experience = mHero.LevelInfo.MaxLevel;
        }

        mExp = Mathf.Min(mMaxExp, exp);
        mCurrentLevelExp = mExp - mCurrentLevelMinExp;
    }

    public void SetExp(int exp, bool immediately, bool isShowLevelUpEffect)
    {
        // A tween on an inactive object would not advance, so an inactive display applies the
        // value at once and shows no effect.
        if (gameObject.activeSelf == false)
        {
            immediately = true;
            isShowLevelUpEffect = false;
        }

        int maxlevel = mHero.LevelInfo.MaxLevel;
        if (immediately)
        {
            // Each SetLevel raises mMaxExp, so a total that crosses two thresholds gains two
            // levels in one call; a threshold of 0 stops the climb instead of counting as reached.
            while (mMaxExp != 0 && (mMaxExp <= exp && mLevel < maxlevel))
            {
                SetLevel(mLevel + 1);
                if (isShowLevelUpEffect)
                {
                    ShowLevelUpEffect();
                }
            }

            CalcExp(exp);
            // The bar fills by progress over the level's span, e.g. 150 out of 600 - 300 gives
            // 0.5.
            SetExpBar(mCurrentLevelExp, mMaxExp - mCurrentLevelMinExp);
        }
        else
        {
            // The tween runs from the last shown total and calls ExpUpdate with each interpolated
            // value, so levels gained midway play the level-up effect as they are crossed.
            IsUpdateUI = false;
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", mExp,
                "to", exp,
                "time", 0.5f,
                "easetype", iTween.EaseType.linear,
                "ignoretimescale", false,
                "onupdate", "ExpUpdate",
                "oncomplete", "ExpUpdateComplete"
                ));
        }
    }

    private void ExpUpdate(float v)
    {
        SetExp((int)v, true, true);
    }

    private void ExpUpdateComplete()
    {
        IsUpdateUI = true;
    }

    /// <summary>
    /// UpdateValue only refreshes HP here if the 0.1-second delay has passed. The pooled effect is
    /// parented to the actor's FreezeBottom with its local transform reset, so it sits on that
    /// anchor.
    /// </summary>
    private void ShowLevelUpEffect()
    {
        UpdateValue();

        var lvup = cObjectPoolManager.GetEffectObject("lvup", 3.0f, true);
        var lvupTransform = lvup.transform;
        lvupTransform.parent = Actor.FreezeBottom;
        lvupTransform.localPosition = Vector3.zero;
        lvupTransform.localEulerAngles = Vector3.zero;
        lvupTransform.localScale = Vector3.one;

        lvup.SetActive(true);
    }

    /// <summary>
    /// Notifies the hero only when one is set; the fill itself does not depend on it.
    /// </summary>
    public void SetExpBar(int current, int max)
    {
        ExpBar.value = (float)current / max;

        if (mHero != null)
        {
            mHero.Notify(mHeroExpChangeParam.Set(current, max));
        }
    }

    public void ShowExpBar(bool tf)
    {
        ExpBar.gameObject.SetActive(tf);
    }

    public void ShowExpBarWithTime(bool tf, float time)
    {
        // Coroutines cannot start on an inactive object, so the call is dropped. The delay uses
        // scaled time, and overlapping calls each apply when their own wait ends.
        if (!gameObject.activeSelf)
        {
            return;
        }

        StartCoroutine(_ShowExpBarWithTime(tf, time));
    }

    private IEnumerator _ShowExpBarWithTime(bool tf, float time)
    {
        yield return new WaitForSeconds(time);
        ShowExpBar(tf);        
    }

    /// <summary>
    /// Maps the element to a base sprite name; a type not listed leaves it empty. Strengthen level
    /// 8 uses the silver variant and 9 or more the plain one, e.g. Fire at 9 gives
    /// cs_char_gauge_fire_trans. Lower levels show the base icon and hide the optional upgrade
    /// sprites.
    /// </summary>
    public void SetBattleType(cBattleType.EBattleType type)
    {
        string tonoNo = string.Empty;
        switch (type)
        {
            case cBattleType.EBattleType.Water:
                tonoNo = "cs_char_gauge_water";
                break;
            case cBattleType.EBattleType.Wood:
                tonoNo = "cs_char_gauge_green";
                break;
            case cBattleType.EBattleType.Fire:
                tonoNo = "cs_char_gauge_fire";
                break;
            case cBattleType.EBattleType.Special:
                tonoNo = "cs_char_gauge_mu";
                break;
            case cBattleType.EBattleType.Light:
                tonoNo = "cs_char_gauge_light";
                break;
        }

        if (mHero.UpgradeLevelInfo.mCurrStrengthenLevel == 8)
        {
            TypeIcon.gameObject.SetActive(false);
            if (UpgradeTypeIcon != null)
            {
                UpgradeTypeIcon.gameObject.SetActive(true);
                UpgradeTypeIcon.spriteName = tonoNo + "_trans_silver";
            }
            if (UpgradeFrame != null)
            {
                UpgradeFrame.gameObject.SetActive(true);
                UpgradeFrame.spriteName = "bg_gauge_trans_silver";
            }
        }
        else if (mHero.UpgradeLevelInfo.mCurrStrengthenLevel >= 9)
        {
            TypeIcon.gameObject.SetActive(false);
            if (UpgradeTypeIcon != null)
            {
                UpgradeTypeIcon.gameObject.SetActive(true);
                UpgradeTypeIcon.spriteName = tonoNo + "_trans";
            }
            if (UpgradeFrame != null)
            {
                UpgradeFrame.gameObject.SetActive(true);
                UpgradeFrame.spriteName = "bg_gauge_trans";
            }
        }
        else
        {
            TypeIcon.gameObject.SetActive(true);
            TypeIcon.spriteName = tonoNo;

            if (UpgradeTypeIcon !=  null)
            {
                UpgradeTypeIcon.gameObject.SetActive(false);
            }
            if (UpgradeFrame != null)
            {
                UpgradeFrame.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Splits 100 units among up to four cells, capped at 35, with integer division: 2 cells give
    /// 35, 3 give 33, 4 or more give 25, and 0 gives 35.
    /// </summary>
    private float GetCellWidth(int count)
    {
        if (count > VISIBLE_ICON_COUNT)
            count = VISIBLE_ICON_COUNT;

        if (count == 0)
            return 35.0f;
        else
            return Mathf.Min(35, 100 / count);
    }

    public void ShowCastUI(bool tf)
    { 
        CastUI.SetActive(tf);

        // Only showing restarts the effect, playing its animation without time scale; hiding
        // touches only CastUI.
        if (tf)
        {
            CastEffect.SetActive(true);
            LocalDefine.PlayAnimationWithoutTimescale(CastEffect, "casting_light", false);
        }
    }

    public void UpdateCastValue(float val)
    {
        CastProgress.value = val;
    }

    /// <summary>
    /// Null until MakeBallistaUI runs, and UpdateBallistaUI relies on it.
    /// </summary>
    cUIBallistaCount mBallistaUI;
    /// <summary>
    /// Places a pooled counter under this display at a fixed local offset; a second call adds
    /// another and keeps only the newest reference.
    /// </summary>
    public void MakeBallistaUI()
    {
        var ballista = cObjectPoolManager.GetEffectObject("ballista_count");
        ballista.SetActive(true);
        ballista.transform.parent = transform;
        ballista.transform.localPosition = new Vector3(-0.12f, -0.65f, 0);
        ballista.transform.localRotation = Quaternion.identity;
        ballista.transform.localScale = Vector3.one;

        var count = ballista.GetComponent<cUIBallistaCount>();
        mBallistaUI = count;
    }

    public void UpdateBallistaUI(int count)
    {
        mBallistaUI.SetCount(count);
    }
}
