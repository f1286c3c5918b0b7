using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// wave가 진행될때 마다 모두 지우기
/// 디버프는 매 웨이브마다 제거 매개변수(value: 받은 숫자만큼 지울 갯수)
/// </summary>
public class cAdditive227 : cAdditiveWaveStart 
{	
	protected override bool run ()
	{
		List<cAdditiveBase> list = AdditiveReceiver.HeroAdditiveManager.GetDebuffAdditiveList();
		// A negative Value removes every debuff. Otherwise at most Value debuffs are removed.
		int max = Value;
		if( max < 0 ) {
			max = list.Count;
		}
		// Mathf.Min keeps the loop inside the list, so a Value of 0 removes nothing.
		for( int i = 0, max2 = UnityEngine.Mathf.Min( max, list.Count ); i < max2; ++i ) {
			AdditiveReceiver.HeroAdditiveManager.Remove( list[i] );
		}
		return true;
	}	
}
