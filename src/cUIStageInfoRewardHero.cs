/*
 * Shows one monster in a stage's reward list: SetMonster looks up the hero form, fills the
 * portrait, name, level, grade and battle-type widgets, and stores the base level and the form
 * used for tooltips. UpdateBossLevel may then add a last-wave bonus to the shown level. Press and
 * release hand the reference form to the owning stage panel to show or hide a tooltip, and the
 * popup uses the same bonus-adjusted level.
 */
using UnityEngine;

public class cUIStageInfoRewardHero : cUIScrollListBase
{
	private const string EMPTY = "BG_Reward";
	public UITexture Icon;
	public UILabel Name;
	public UILabel Level;
	public UISprite Grade;
	public UISprite mSprBoss;
	public UISprite mSprBattleType;

	private cUIStageInfoBase mMain;
	private DataFormHero mHeroDataReference;
	private DataFormHero mHeroData;
	private int mLevel;
	private int mLastWaveBossLevel;

	public void SetMonster(cUIStageInfoBase main, int infoNo, int level)
	{
		
		mMain = main;
		// An infoNo of 0 hides the entry; only mMain is set, so other fields keep their earlier
		// values.
		if (infoNo == 0) {
			this.gameObject.SetActive (false);
			return;
		}
		DataFormHero FormHero = GameData.Instance.mHeros.GetHero(infoNo);
		mHeroData = FormHero;
		mLevel = level;
		Icon.mainTexture = Util.getFaceTex(FormHero, 0);
		Name.text = FormHero.name;
		Level.text = "LV." + level;
		// Grades outside 1 to 6 are clamped first, so a grade of 8 uses the grade-6 icon.
		Grade.spriteName = cHeroInfo.GetIconGrade(Mathf.Clamp(FormHero.grade, 1, 6));
		Grade.MakePixelPerfect();
		if( mSprBoss != null ) {
			if( FormHero.bossType == 1 ) {
				mSprBoss.gameObject.SetActive( false );
			} else {
				mSprBoss.gameObject.SetActive( true );
			}
		}

		// The tooltip uses the hero whose number is ReferenceHeroInfoNo, which may differ from the
		// monster itself.
		if( FormHero.heroInfoNo == FormHero.ReferenceHeroInfoNo ) {
			mHeroDataReference = FormHero;
		} else {
			mHeroDataReference = cDataUtil.GetDataFormHero( FormHero.ReferenceHeroInfoNo );
		}

		if( mSprBattleType != null ) {
			mSprBattleType.spriteName = getIconBattleType3( (cBattleType.EBattleType)FormHero.battleType );
		}
	}

	public void UpdateBossLevel( int maxWave, int wavePerMonsterLevel ) {
		if (mHeroData == null) {
			return;
		}

		// Monsters with bossType 1 keep their base level.
		if( mHeroData.bossType == 1 ) {
			return;
		}

		// Adds (maxWave - 1) * wavePerMonsterLevel: base 10, maxWave 3 and 5 per wave give LV.20;
		// maxWave 0 or less adds nothing.
		if( maxWave > 0 ) {
			mLastWaveBossLevel = ( maxWave - 1 ) * wavePerMonsterLevel;
		} else {
			mLastWaveBossLevel = 0;
		}

		int level = mLevel + mLastWaveBossLevel;
		Level.text = "LV." + level;
	}

	public string getIconBattleType3( cBattleType.EBattleType battle_type ) {
		return cHeroInfo.GetIconAttribute( battle_type );
	}

	void doPress()
	{
		if( mMain != null && mHeroDataReference != null ) {
			mMain.ShowTooltipHero( mHeroDataReference );
		}
	}

	void doRelease()
	{
		if ( mMain != null ) {
			mMain.HideTooltipHero();
		}
	}

	void ShowPopupCommonHeroInfo()
	{
		cHeroInfo HeroInfo = new cHeroInfo( -1, mHeroData );
		// mLastWaveBossLevel stays 0 until UpdateBossLevel runs, so the popup shows the base level
		// until then.
		HeroInfo.LevelInfo.Level = mLevel + mLastWaveBossLevel;
		GameObject poPrefab = LocalDefine.GetPopupPrefab( "Popup_CommonHeroInfo" );
		GameObject poObject = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, poPrefab );
		cUICommonHeroInfo ui = poObject.GetComponent<cUICommonHeroInfo>();
		ui.SetData( HeroInfo );
	}
}
