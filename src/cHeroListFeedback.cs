/*
 * Serves as the scene base that hero list items report back to, passing one of the FEEDBACK_TYPE
 * constants. Subclasses must implement selectHeroItem; every other hook is an empty virtual method
 * that a subclass overrides only when it needs it. The class also wraps a private cSubject so that
 * observers can be attached, detached and notified through the scene.
 */
using UnityEngine;

public abstract class cHeroListFeedback : SceneManager
{
	// scene type 
	public static int FEEDBACK_TYPE_HERO = 0;
	public static int FEEDBACK_TYPE_FRIEND = 1;
	public static int FEEDBACK_TYPE_HERO_EVOLUTION = 2;
	public static int FEEDBACK_TYPE_HERO_UPGRADE = 3;
	public static int FEEDBACK_TYPE_HERO_LIMIT_BREAK = 4;
	public static int FEEDBACK_TYPE_VISIT_FRIEND_HERO_DETAIL = 5;
	public static int FEEDBACK_TYPE_HERO_MERGE = 6;
	public static int FEEDBACK_TYPE_PVP = 7;

	//
	public abstract void selectHeroItem( int feedback_type, cUIScrollListBase item);
	public virtual void releaseChooseItem(){}
	public virtual void doGoBattleItemShop() {}
	public virtual void placementClick( int type, int pos){}
	public virtual void updateBattleSupport(){}
	public virtual void popHero(int type, int pos){}
	public virtual void updatePlacement(){}
	public virtual void showHeroDetailPlacement( int pos){}
	public virtual void showHeroDetailList(cHeroInfo hero_info, bool bCompareChange, bool bChangeLeaderButtonEnabled, cHeroManagement2D main){}
	public virtual void doSelectSellHeroItem(int pos, cUIScrollListBase item){}
	
	//
	private cSubject mNotifier = new cSubject();
	public void AddObserver( IObserver observer)	{ mNotifier.Attach(observer); }
	public void RemoveObserver( IObserver observer ){ mNotifier.Deatch(observer); }
	public void NotifyObserver(cSubjectParam param)	{ mNotifier.Notify(param); }
}
