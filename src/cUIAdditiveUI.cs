/*
 * Shows one floating text popup over a hero and returns it to the object pool when done. Make
 * pulls a pooled root. A SetData overload chooses the text and gradient colors from an additive, a
 * damage type or free text, and records the target's bottom point. Run starts a 0.5-second rise,
 * after which Kill waits mRemainTime and completes the pool object. SetData calls Init, so the
 * position, scale and timing setters only take effect if called between SetData and Run. Every
 * LateUpdate projects the recorded point from the battle camera into the HUD camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIAdditiveUI : MonoBehaviour
{
    /// <summary>
    /// Gradient and outline colors for one popup style; TypeColor is indexed by style.
    /// </summary>
    [System.Serializable]
    public class ColorType
    {
        public Color Gradient1;
        public Color Gradient2;
        public Color Effect;
    }
    public Transform HudParent;
    public UILabel Text;

    public ColorType[] TypeColor = null;
    cHeroInfo mTarget = null;
    cAdditiveBase mAdditive = null;
    Vector3 mPosition;

    float mFirstPos = 0.0f;
    float mAddPos = 50.0f;
    float mScale = 1.0f;
    float mRemainTime = 1.0f;
    /// <summary>
    /// When set, Run counts this popup among the same hero's popups in the current frame and raises
    /// it accordingly.
    /// </summary>
    bool mCheckDuplicate = true;

    /// <summary>
    /// Shared by all popups: the frame they were counted in and, per hero, how many popups after
    /// the first started in that frame.
    /// </summary>
    static int gLastFrame = 0;
    static Dictionary<cHeroInfo, int> gHeroAddCountDict = new Dictionary<cHeroInfo, int>();

    public static cUIAdditiveUI Make()
    {
        GameObject root = cObjectPoolManager.Instance.Get("AdditiveRoot", -1.0f, false);
        root.SetActive(true);

        return root.GetComponent<cUIAdditiveUI>();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void LateUpdate()
    {
        Billboard();
    }

    /// <summary>
    /// Editor context-menu helper that turns HudParent to match the battle camera.
    /// </summary>
    [ContextMenu("Execute")]
    void Look()
    {
        if (cBattleView.CurrentCamera == null)
            return;

        HudParent.rotation = cBattleView.CurrentCamera.transform.rotation;
    }

    /// <summary>
    /// Restores the same defaults the field initializers set.
    /// </summary>
    public void Init()
    {
        mFirstPos = 0.0f;
        mAddPos = 50.0f;
        mScale = 1.0f;
        mRemainTime = 1.0f;
        mCheckDuplicate = true;
    }

    public void SetFirstPos(float pos)
    {
        mFirstPos = pos;
    }

    public void SetAddPos(float pos)
    {
        mAddPos = pos;
    }

    public void SetScale(float scale)
    {
        mScale = scale;
    }

    public void SetRemainTime(float time)
    {
        mRemainTime = time;
    }

    public void SetDuplicateCheck(bool tf)
    {
        mCheckDuplicate = tf;
    }

    public cUIAdditiveUI SetData(cHeroInfo target, cAdditiveBase additive)
    {
        Init();
        mTarget = target;
        mAdditive = additive;

        // HudType counts from 1: 1 picks entry 0, values below 1 fall to 0, and values past the
        // end use the last entry, so with three styles a HudType of 5 picks entry 2.
        int colorIndex = Mathf.Clamp(additive.HudType - 1, 0, TypeColor.Length - 1);
        Text.gradientBottom = TypeColor[colorIndex].Gradient1;
        Text.gradientTop = TypeColor[colorIndex].Gradient2;
        Text.effectColor = TypeColor[colorIndex].Effect;
        Text.text = GameData.Instance.mAdditives.Get(additive.AdditiveNo).name;
        
        cActor actor = cActorManager.Instance.GetActor(mTarget);
        mPosition = actor.FreezeBottom.position;

        return this;
    }

    public cUIAdditiveUI SetData(cHeroInfo target, cDamageInfo.EType type)
    {
        Init();
        mTarget = target;
        mAdditive = null;

        // GetHudType returns 1 for every type, so these popups all use the second style.
        int colorIndex = GetHudType(type);
        Text.gradientBottom = TypeColor[colorIndex].Gradient1;
        Text.gradientTop = TypeColor[colorIndex].Gradient2;
        Text.effectColor = TypeColor[colorIndex].Effect;
        Text.text = GetText(type);
        
        cActor actor = cActorManager.Instance.GetActor(mTarget);
        mPosition = actor.FreezeBottom.position;

        return this; 
    }

    public cUIAdditiveUI SetData(cHeroInfo target, string text, int color_index = 0)
    {
        Init();
        mTarget = target;
        mAdditive = null;

        // The index is used as given, so it must lie within TypeColor.
        int colorIndex = color_index;
        Text.gradientBottom = TypeColor[colorIndex].Gradient1;
        Text.gradientTop = TypeColor[colorIndex].Gradient2;
        Text.effectColor = TypeColor[colorIndex].Effect;
        Text.text = text;

        cActor actor = cActorManager.Instance.GetActor(mTarget);
        mPosition = actor.FreezeBottom.position;

        return this;
    }

    public void Run()
    {
        float scale = mScale;
        Text.transform.localScale = new Vector3(scale, scale, scale);

        HudParent.gameObject.SetActive(true);
        cActor actor = cActorManager.Instance.GetActor(mTarget);
        if (actor != null)
        {
            // Refreshes the anchor in case the actor moved since SetData; if no actor is found,
            // the earlier point is kept.
            mPosition = actor.FreezeBottom.position;
        }

        int frame = Time.frameCount;
        // The first Run in a new frame resets the per-hero counts.
        if (frame != gLastFrame)
        {
            gLastFrame = frame;
            gHeroAddCountDict.Clear();
        }

        int duplicatedCount = 0;
        // The first popup for a hero in a frame gets 0, the next 1, and so on, so three at once
        // start 0, 50 and 100 units above mFirstPos. With the check off, a popup starts at
        // mFirstPos and is not counted.
        if (mCheckDuplicate)
        {
            if (gHeroAddCountDict.ContainsKey(mTarget) == false)
            {
                gHeroAddCountDict.Add(mTarget, 0);
            }
            else
            {
                ++gHeroAddCountDict[mTarget];
            }
            duplicatedCount = gHeroAddCountDict[mTarget];
        }

        Billboard();
        TextAnimation(duplicatedCount);
    }

    void TextAnimation(int duplicated_cnt)
    {
        // Starts at mFirstPos plus 50 per earlier popup and moves up by mAddPos in local space:
        // with mFirstPos 0, two earlier popups and mAddPos 50, it goes from 100 to 150.
        Vector3 pos = new Vector3(0, mFirstPos + (duplicated_cnt * 50), 0);
        HudParent.transform.localPosition = pos;
        Vector3 target = HudParent.transform.localPosition + new Vector3(0, mAddPos, 0);
        iTween.MoveTo(HudParent.gameObject, iTween.Hash(
            "position", target,
            "time", 0.5f,
            "islocal", true,
            "oncomplete", "AnimationComplete",
            "oncompletetarget", gameObject
            ));
    }

    /// <summary>
    /// The tween calls this on the root object; the popup lingers mRemainTime seconds before going
    /// back to the pool.
    /// </summary>
    void AnimationComplete()
    {
        Invoke("Kill", mRemainTime);
    }

    void Kill()
    {
        GetComponent<cPoolObject>().Complete();
    }

    int GetHudType(cDamageInfo.EType type)
    {
        return 1;
    }

    /// <summary>
    /// Resist yields an empty string when the target is dead, as does any type not listed.
    /// </summary>
    string GetText(cDamageInfo.EType type)
    {
        string val = string.Empty;
        switch (type)
        {
            case cDamageInfo.EType.Defence:
                val = DataString.Get("UI_BATTLE_TEXT_DEFENCE");
                break;
            case cDamageInfo.EType.Immune:
                val = DataString.Get("UI_BATTLE_TEXT_IMMUNE");
                break;
            case cDamageInfo.EType.Invalidate:
                val = DataString.Get("UI_BATTLE_TEXT_INVALIDATE");
                break;
            case cDamageInfo.EType.Decrease:
                val = DataString.Get("UI_BATTLE_TEXT_DECREASE");
                break;
            case cDamageInfo.EType.Increase:
                val = DataString.Get("UI_BATTLE_TEXT_INCREASE");
                break;
            case cDamageInfo.EType.IgnoreHeal:
                val = DataString.Get("UI_BATTLE_TEXT_IGNOREHEAL");
                break;
            case cDamageInfo.EType.Absorbe:
                val = DataString.Get("UI_BATTLE_TEXT_ABSORBE");
                break;
            case cDamageInfo.EType.Spirit:
                val = DataString.Get("UI_BATTLE_TEXT_SPIRIT");
                break;
			case cDamageInfo.EType.DoubleAttack:
				val = DataString.Get( "UI_BATTLE_TEXT_DOUBLE_ATK" );
				break;
			case cDamageInfo.EType.DefencePosition:
				val = DataString.Get( "UI_BATTLE_TEXT_DEF_POSITION" );
				break;
			case cDamageInfo.EType.AttackPosition:
				val = DataString.Get( "UI_BATTLE_TEXT_ATK_POSITION" );
				break;
            case cDamageInfo.EType.Revive:
                val = DataString.Get("UI_BATTLE_TEXT_REVIVE");
                break;
            case cDamageInfo.EType.LevelUp:
                val = DataString.Get("UI_BATTLE_TEXT_LEVEL_UP");
                break;
            case cDamageInfo.EType.Death:
                val = DataString.Get("UI_BATTLE_TEXT_DEATH");
                break;
            case cDamageInfo.EType.Resist:
                if (mTarget.IsDead == false)
                {
				    val = DataString.Get("UI_BATTLE_TEXT_RESIST");
                }
                break;
        }
        return val;
    }

    void Billboard()
    {
        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            return;

        // The root is forced to 0.7 scale every frame; the mScale setter acts on Text instead.
        float scale = 0.7f;
        transform.localScale = new Vector3(scale, scale, scale);

        Camera battle = cBattleView.CurrentCamera;
        Camera ui = view.BattleUI.HudUICamera;

        // Same projection as the actor display: the viewport depth from the battle camera is
        // reused in front of the HUD camera.
        Vector3 pos = mPosition;

        // World -> View
        pos = battle.WorldToViewportPoint(pos);
        // View -> GUI
        pos = ui.ViewportToWorldPoint(pos);

        transform.position = pos;
        transform.rotation = ui.transform.rotation;
    }
}
