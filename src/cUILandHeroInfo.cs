/*
 * Hero slot widget. The SetHero variants fill in the attribute, face, level, strengthen, grade and
 * marks from the hero table. They also store the hero data, level and strengthen that the click
 * handler uses to open the common hero info popup. The empty-state methods clear the stored hero,
 * so a later click does nothing.
 */
using UnityEngine;

public class cUILandHeroInfo : MonoBehaviour
{
	private const string	EMPTY = "BG_Reward";

	public GameObject HeroParent;
	public UISprite	Attribute;
	public UITexture Icon;			
	public UILabel Level;	
	public UILabel Strengthen;	
	public UISprite Grade;			
	public GameObject LeaderMark;
	public GameObject TempHeroMark;
	public GameObject HeroInfoParent;
	public GameObject MaxUpgradeOutline;

	private DataFormHero mHeroData = null;
	private int mLevel = 0;
	private int mStrengthen = 0;
	public void SetHero(int hero_info_no, int level, int strengthen, bool is_leader, bool is_TempHero = false,int costume_info_no = 0)
	{
		// Hero number 0 means an empty slot.
		if(hero_info_no == 0)
		{
			// Empty Slot
			SetEmpty();
			return;
		}
		Attribute.gameObject.SetActive(true);
		Icon.gameObject.SetActive(true);		
		Level.gameObject.SetActive(true);		
		Strengthen.gameObject.SetActive(true);			
		Grade.gameObject.SetActive(true);
		// The leader mark is switched on here and corrected to is_leader further down.
		if( LeaderMark != null )
			LeaderMark.gameObject.SetActive (true);	
		if( TempHeroMark != null )
			TempHeroMark.SetActive (is_TempHero);			
		HeroParent.SetActive(true);
		
		DataFormHero hero = GameData.Instance.mHeros.GetHero(hero_info_no);
		
		mHeroData = hero;
		mLevel = level;
		mStrengthen = strengthen;
		Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero.battleType);
		Icon.mainTexture = Util.getFaceTex(hero,costume_info_no);
		Level.text = "Lv " + level;
		// The strengthen label appears only above 0.
		Strengthen.gameObject.SetActive(strengthen > 0);
		Strengthen.text = "+"+strengthen;
		// Grade is clamped to 1 through 6; for example, 8 shows the grade-6 icon.
		Grade.spriteName = cHeroInfo.GetIconGrade(Mathf.Clamp(hero.grade,1,6));
		// The scale is saved before MakePixelPerfect and restored after it, so the sprite's scale
		// is unchanged.
		Vector3 scale = Grade.transform.localScale;
		Grade.MakePixelPerfect();
		Grade.transform.localScale = scale;

		if( LeaderMark != null )
			LeaderMark.gameObject.SetActive(is_leader);	

		if (MaxUpgradeOutline != null) {

			//최대 강화일때는 테두리가 보이도록 합니다.
			if (strengthen < 9) {					
				MaxUpgradeOutline.SetActive (false);
			} else {
				MaxUpgradeOutline.SetActive (true);
			}
		}

	}

	public void SetHeroByPlunderEnemy(int hero_info_no, int level, int strengthen, bool is_leader, bool is_TempHero = false,int costume_info_no = 0)
	{
		if(hero_info_no == 0)
		{
			// Empty Slot
			SetEmpty();
			return;
		}
		// This variant also re-shows HeroInfoParent, which SetNoneHero hides.
		if( HeroInfoParent != null )
			HeroInfoParent.SetActive(true);
		
		Attribute.gameObject.SetActive(true);
		Icon.gameObject.SetActive(true);		
		Level.gameObject.SetActive(true);		
		Strengthen.gameObject.SetActive(true);			
		Grade.gameObject.SetActive(true);
		if( LeaderMark != null )
			LeaderMark.gameObject.SetActive (true);	
		if( TempHeroMark != null )
			TempHeroMark.SetActive (is_TempHero);			
		HeroParent.SetActive(true);
		
		DataFormHero hero = GameData.Instance.mHeros.GetHero(hero_info_no);

		mHeroData = hero;
		mLevel = level;
		mStrengthen = strengthen;
		Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero.battleType);
		Icon.mainTexture = Util.getFaceTex(hero,costume_info_no);
		Level.text = "Lv " + level;
		Strengthen.gameObject.SetActive(strengthen > 0);
		Strengthen.text = "+"+strengthen;
		Grade.spriteName = cHeroInfo.GetIconGrade(Mathf.Clamp(hero.grade,1,6));
		Grade.MakePixelPerfect();
		if( LeaderMark != null )
			LeaderMark.gameObject.SetActive(is_leader);	

		if (MaxUpgradeOutline != null) {

			//최대 강화일때는 테두리가 보이도록 합니다.
			if (strengthen < 9) {					
				MaxUpgradeOutline.SetActive (false);
			} else {
				MaxUpgradeOutline.SetActive (true);
			}
		}
	}
	
	public void SetLeader(bool bLeadr)
	{
		if (LeaderMark != null) {
			LeaderMark.gameObject.SetActive (bLeadr);
		}
	}
	
	public void SetEmpty()
	{
		// Hides the whole hero parent. SetNoneHero hides only the info parent, and
		// SetEmptyShowBack hides the individual parts while leaving the parent visible.
		HeroParent.SetActive(false);
		mHeroData = null;
	}

	public void SetNoneHero()
	{
		if( HeroInfoParent != null )
            HeroInfoParent.SetActive(false);
        mHeroData = null;
	}
	
	public void SetEmptyShowBack()
	{
		Attribute.gameObject.SetActive(false);
		Icon.gameObject.SetActive(false);		
		Level.gameObject.SetActive(false);		
		Strengthen.gameObject.SetActive(false);			
		Grade.gameObject.SetActive(false);
		if( LeaderMark != null )
			LeaderMark.gameObject.SetActive (false);
		if( TempHeroMark != null )
			TempHeroMark.gameObject.SetActive (false);			

		if (MaxUpgradeOutline != null) {

			MaxUpgradeOutline.SetActive (false);
		}
		mHeroData = null;
	}
	
	protected bool	IsExistHero()
	{
		return mHeroData != null;
	}
	
	//히어로가 클릭이 된 경우.
	private void OnHeroBoxClick ()
	{
		// Empty slots ignore clicks, because the popup needs the stored hero data.
		if (!IsExistHero())
			return;

		ShowPopupCommonHeroInfo ();
	}
    //히어로 정보창을 보여줌
    private void ShowPopupCommonHeroInfo()
    {
        // Builds a hero from the stored data with id -1, then applies the level and strengthen
        // saved by SetHero.
        cHeroInfo data = new cHeroInfo(-1, mHeroData);
        data.LevelInfo.Level = mLevel;
        data.UpgradeLevelInfo.mCurrStrengthenLevel = mStrengthen;
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommonHeroInfo");
        // The popup is added as a child of the popup event handler's object.
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUICommonHeroInfo script = go.GetComponent<cUICommonHeroInfo>();
        script.SetData(data);
    }
}
