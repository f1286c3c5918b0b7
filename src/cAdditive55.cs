/// <summary>
/// [55]注目の的 -ヘイトValue%を上げる (ヘイト妨害系の状態とは別に発動する)
/// </summary>
public class cAdditive55 : cAdditiveTargettingBefore
{
	public cAdditive55()
	{
	}
	
	/// <summary>
	/// Add enlarges the holder's actor to 1.5 times its base scale over 0.5 seconds, with the time
	/// scale not ignored. Simulations skip this.
	/// </summary>
	public override void Add (params object[] param)
	{
		base.Add (param);
		
		// シミュレータの場合は演出処理をスキップする
		if (GlobalData.Instance.IsSimulateBattle) {
			return;
		}

		// The enlargement is skipped when the manager already reports a cAdditive55 or a
		// cAdditive300.
		if(AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive55>() != null || AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive300>() != null) {
			return;
		}
		
		cActor	actor = cActorManager.Instance.GetActor(AdditiveReceiver);
		// Base scale is the hero's size / 100. When the hero wears a costume with a found record,
		// the costume's size / 100 replaces it. For example, a size of 120 gives 1.2, so the tween
		// ends at 1.8.
		UnityEngine.Vector3	rv1 = new UnityEngine.Vector3(AdditiveReceiver.hero_data.size/100.0f,AdditiveReceiver.hero_data.size/100.0f,AdditiveReceiver.hero_data.size/100.0f);
		
		if( AdditiveReceiver.CostumeInfo.costume_info_no > 0 ){
			DataFormCostume cos  = GameData.Instance.mCostume.Get(AdditiveReceiver.CostumeInfo.costume_info_no);
			if(null != cos ){
				rv1 = new UnityEngine.Vector3( cos.size/100.0f, cos.size/100.0f, cos.size/100.0f );
			}			
		}
		
		TweenScale tween = TweenScale.Begin( actor.gameObject, 0.5f, rv1 * 1.5f );
		tween.ignoreTimeScale = false;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		
		// The actor keeps its enlarged scale while two or more cAdditive55 entries, or any
		// cAdditive300 entry, are reported. Otherwise it shrinks back to the base scale over 0.5
		// seconds.
		if(AdditiveReceiver.HeroAdditiveManager.GetAdditives<cAdditive55>().Count >= 2 || AdditiveReceiver.HeroAdditiveManager.GetAdditives<cAdditive300>().Count >= 1) {
			return;
		}

		// シミュレータの場合は演出処理をスキップする
		if (GlobalData.Instance.IsSimulateBattle) {
			return;
		}
		
		cActor	actor = cActorManager.Instance.GetActor(AdditiveReceiver);
		UnityEngine.Vector3	rv1 = new UnityEngine.Vector3(AdditiveReceiver.hero_data.size/100.0f,AdditiveReceiver.hero_data.size/100.0f,AdditiveReceiver.hero_data.size/100.0f);
		
		if( AdditiveReceiver.CostumeInfo.costume_info_no > 0 ){
			DataFormCostume cos  = GameData.Instance.mCostume.Get(AdditiveReceiver.CostumeInfo.costume_info_no);
			if(null != cos ){
				rv1 = new UnityEngine.Vector3( cos.size/100.0f, cos.size/100.0f, cos.size/100.0f );
			}			
		}
		
		
		TweenScale tween = TweenScale.Begin( actor.gameObject, 0.5f, rv1 );		
		tween.ignoreTimeScale = false;
	}
	
	/// <summary>
	/// Each opposing attacker adds Value to its aggro for the holder's cell before choosing
	/// targets. This works apart from other aggro effects.
	/// </summary>
	protected override bool	run (cHeroInfo attacker, System.Collections.Generic.List<cHeroInfo> heroList, cBattleSkill skill)
	{
		// 同じ陣営同士は処理しない
		if (attacker.IsEnemy == AdditiveReceiver.IsEnemy) {
			return false;
		}
		
		attacker.status.TempStatus.AGGRO[AdditiveReceiver.position.x, AdditiveReceiver.position.y] += this.Value;

		return attacker == AdditiveReceiver;
	}
}
