using System.Collections;
using UnityEngine;

/// <summary>
/// indexMator以外のTween処理を代行
/// text.alphaや、Color.TweenColorなどに利用するが、存在するTweenで
/// 由来するコンポーネントが出てきた場合、こちらに上記起動方式を移譲する
/// comを参照
/// 都合上、UITweenerを直接利用することはできないので、機構を連動させてある
/// 追加にあたっては、これらのコンポーネント参照の必要性を理解の必要アリ
/// </summary>
public class cTweenHelper : MonoBehaviour
{
	UITweener[]			mTweener;
	
	public	float		StartDelay;		// 開始ディレイ
	public	float		EndDelay;		// 終了ディレイ
	
	public	float		RandomStartMin;	// スタート時に待つランダム時間（下限）
	public	float		RandomStartMax;	// スタート時に待つランダム時間（上限）
	
	private void OnEnable()
	{
		mTweener = GetComponents<UITweener>();
		
		// The coroutine is started by name so that OnDisable can stop it by the same name.
		StartCoroutine("TweenHelper");
	}
	
	private void OnDisable()
	{
		StopCoroutine("TweenHelper");
	}
	
	private IEnumerator TweenHelper()
	{
		// 対処できるTween処理がない時は脱出
		if( mTweener == null || mTweener.Length == 0 )
		{
			yield break;
		}
		
		
		yield return new WaitForSeconds(StartDelay);
		
		// The arguments are in max, min order; Random.Range still returns a float between the two.
		float wait_time = Random.Range(RandomStartMax, RandomStartMin);
		
		yield return new WaitForSeconds(wait_time);
		
		float finish_time = 0.0f;
		for(int i = 0; i < mTweener.Length; ++i)
		{
			mTweener[i].ResetToBeginning();
			mTweener[i].PlayForward();
			
			// finish_time holds the longest tween, so the loop restarts only after the tweens
			// have finished and EndDelay has passed.
			finish_time = Mathf.Max(finish_time, mTweener[i].duration + mTweener[i].delay);
		}
		
		yield return new WaitForSeconds(finish_time + EndDelay);
		
		// A new coroutine restarts the cycle, so the tweens repeat for as long as the object stays
		// enabled.
		StartCoroutine("TweenHelper");
	}
}
