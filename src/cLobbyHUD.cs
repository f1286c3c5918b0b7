/*
 * Name plate that floats above a lobby hero, showing level, name and grade icon. setData binds an
 * actor and two cameras, finds the head bone to follow and calls UpdateData. UpdateData projects
 * the head through the hero camera to screen space, lifts it 30 pixels, maps it back through the
 * UI camera and refreshes the labels. updatePosition then lays the level and name labels out as
 * one centred row. Awake hides the plate until data is bound.
 */
using UnityEngine;

public class cLobbyHUD : MonoBehaviour
{
    public UISprite   mSprBattleType;
    public UILabel   mLblLevel;
    public UILabel   mLblName;
    public UISprite mSprGrade;

    private Camera hero_camera;
    private Camera ui_camera;

    [HideInInspector]
    public cActor   mActor;

    private Transform mActorHeadTransform;

    void Awake()
    {
        setEnable(false);
    }

    public void setEnable(bool bShow)
    {
        // The battle-type sprite is hidden whatever bShow is, though UpdateData still sets its
        // sprite name.
        mSprBattleType.gameObject.SetActive(false);
        mLblLevel.gameObject.SetActive(bShow);
        mLblName.gameObject.SetActive(bShow);
        mSprGrade.gameObject.SetActive(bShow);
    }

    private void updatePosition()
    {
        mLblLevel.AssumeNaturalSize();
        float width1 = mLblLevel.width;

        mLblName.AssumeNaturalSize();
        float width2 = mLblName.width;

        float fMargin = 0f;
        float fGap = 5;
        float fTotal = fMargin + width1 + width2 + fGap * 2;

        Vector3 v = mLblLevel.transform.localPosition;
        // Example: level width 40 and name width 60 give a total of 110, so level x = -55 + 5 =
        // -50 and name x = -50 + 40 + 5 = -5, spreading the row from -55 to 55.
        v.x = -(fTotal * 0.5f) + fMargin + fGap;
        mLblLevel.transform.localPosition = v;

        v = mLblName.transform.localPosition;
        v.x = -(fTotal * 0.5f) + fMargin + fGap + width1 + fGap;
        mLblName.transform.localPosition = v;
    }

    public void setData(cActor in_actor, Camera hero_camera, Camera ui_camera )
    {
        if (in_actor == null || in_actor.HeroInfo == null)
            return;

        setEnable(true);

        this.hero_camera = hero_camera;
        this.ui_camera = ui_camera;

        mActor = in_actor;

        cHeroInfo hero = mActor.HeroInfo;

        // The plate follows this head bone, or the actor itself where it has none.
        mActorHeadTransform = LocalDefine.FindChildWithName(mActor.transform, "Bip01 HeadNub");
        if (mActorHeadTransform == null) 
        {            
            mActorHeadTransform = mActor.transform;
        }

        UpdateData();
    }

    void OnEnable()
    {
        UpdateData();
    }

    public void UpdateData()
    {
        // OnEnable can run before setData has bound anything, so the method returns until a camera
        // and an actor with hero info exist.
        if (hero_camera == null || mActor == null || mActor.HeroInfo == null)
            return;
        
        cHeroInfo hero = mActor.HeroInfo;

        Vector3 hud_position = hero_camera.WorldToScreenPoint(mActorHeadTransform.position);
        hud_position.y += 30;
        this.gameObject.transform.position = ui_camera.ScreenToWorldPoint(hud_position);
        this.gameObject.transform.rotation = ui_camera.transform.rotation;

        mSprBattleType.spriteName = cHeroInfo.GetIconAttribute(hero.hero_data.battleType);
        mLblLevel.text = "Lv " + hero.LevelInfo.Level;
        mLblName.text = hero.hero_data.mRealName;
        mSprGrade.spriteName = cHeroInfo.GetIconGrade( mActor.HeroInfo.hero_data.grade );
        mSprGrade.MakePixelPerfect(); 

        updatePosition();
    }
}
