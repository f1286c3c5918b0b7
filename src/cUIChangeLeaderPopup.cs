/*
 * Shows the current leader hero (slot 0) and the proposed next leader (slot 1) side by side, with
 * face, grade, battle type, leader skill, name and level. The confirm and close handlers forward
 * to clickOk and clickCancel only when those are assigned.
 */
using UnityEngine;

public class cUIChangeLeaderPopup : PopupBase
{
    public cHeroInfo[] mHero = new cHeroInfo[2];

    public UITexture[] mFace = new UITexture[2];
    public UISprite[] mGrade = new UISprite[2];
    public UISprite[] mSkill = new UISprite[2];
    public UISprite[] mBattleType = new UISprite[2];
    public UILabel[] mSkillDesc = new UILabel[2];
    public UILabel[] mName = new UILabel[2];
    public UILabel[] mLevel = new UILabel[2];

    public override void Awake()
    {
        base.Awake();
    }

    public void SetData(cHeroInfo curLeaderHero, cHeroInfo nextLeaderHero)
    {
        setHero(0, curLeaderHero);
        setHero(1, nextLeaderHero);
    }

    private void doChangeLeader()
    {
        if (clickOk != null)
        {
            clickOk();
        }
    }

    private void doClose()
    {
        if (clickCancel != null)
        {
            clickCancel();
        }
    }

    public void setHero(int i, cHeroInfo hero)
    {
        // The hero is stored before the null check, so a null argument also clears the stored
        // slot.
        mHero[i] = hero;

        // An empty slot hides the face, grade and battle-type objects and blanks the texts. The
        // non-null branch does not turn those objects back on.
        if (hero == null)
        {
            mFace[i].gameObject.SetActive(false);
            mGrade[i].gameObject.SetActive(false);
            mBattleType[i].gameObject.SetActive(false);
            mSkill[i].spriteName = string.Empty;
            mSkillDesc[i].text = string.Empty;
            mName[i].text = string.Empty;
            mLevel[i].text = string.Empty;
        }
        else
        {
            // The face texture is chosen from the hero's data together with its current costume
            // number.
            mFace[i].mainTexture = Util.getFaceTex(mHero[i].hero_data, mHero[i].CostumeInfo.costume_info_no);
            mGrade[i].spriteName = mHero[i].getIconGradeforHeroEvo1();
            mGrade[i].MakePixelPerfect();
            mBattleType[i].spriteName = mHero[i].getIconBattleType3();

            DataFormSkill leaderSkill = mHero[i].GetLeaderSkill();

            // A hero without a leader skill gets a blank skill icon and description rather than
            // the previous slot contents.
            if (leaderSkill != null)
            {
                mSkill[i].spriteName = leaderSkill.icon;
                mSkillDesc[i].text = leaderSkill.GetSkillDesc(1);
            }
            else
            {
                mSkill[i].spriteName = string.Empty;
                mSkillDesc[i].text = string.Empty;
            }

            mName[i].text = mHero[i].hero_data.name;
            mLevel[i].text = mHero[i].getUILevel();
        }
    }
}
