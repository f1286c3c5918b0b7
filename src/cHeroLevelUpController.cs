/*
 * Holds the heroes chosen as level-up material, keyed by hero number, and reports each addition,
 * removal and reset to attached observers through a cSubject. GetGainHeroExp sums the experience
 * the chosen heroes give, using CalculateExpFormula for each one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class cHeroLevelUpController
{
	/// <summary>
	/// This limit is checked only by IsPossibleAddHeroMaterial. AddHeroMaterial itself rejects
	/// duplicates but not a full list.
	/// </summary>
	public const int MAX_COUNT = 12;

	private cSubject mNotifier = new cSubject();
	
	/// <summary>
	/// Keyed by hero_no, so the same hero cannot be stored twice.
	/// </summary>
	Dictionary<int, cHeroInfo> mHeroMaterialList = new Dictionary<int, cHeroInfo>();
		
	public void AddObserver( IObserver observer )
	{
		mNotifier.Attach( observer );
	}
	
	public void RemoveObserver( IObserver observer )
	{
		mNotifier.Deatch( observer );
	}
	
	public void NotifyObserver( cSubjectParam param )
	{
		mNotifier.Notify( param );
	}
	
	public void ClearObserver()
	{
		mNotifier.Clear();
	}
	
	/// <summary>
	/// Builds a new list on each call, so changing it leaves the selection untouched. Its order
	/// follows dictionary enumeration.
	/// </summary>
	public List<cHeroInfo> GetHeroMaterialList()
	{
		List<cHeroInfo> list = new List<cHeroInfo>();
		
		foreach( KeyValuePair<int, cHeroInfo> hero in mHeroMaterialList  )
		{
			list.Add( hero.Value );
		}
		
		return list;
	}
	
	public cHeroInfo GetHeroMaterialData( int hero_no )
	{
		if( mHeroMaterialList.ContainsKey( hero_no ) == false )
		{
			return null;
		}
		
		return mHeroMaterialList[ hero_no ];
	}
	
	public int[] GetHeroMaterialHeroNoListToArray()
	{
		List<int> list = new List<int>();
		
		foreach( KeyValuePair<int, cHeroInfo> hero in mHeroMaterialList  )
		{
			list.Add( hero.Value.hero_no );
		}
		
		return list.ToArray();
	}
	
	/// <summary>
	/// Observers are notified only when the hero is actually added, with true marking an addition.
	/// </summary>
	public void AddHeroMaterial( cHeroInfo hero_info )
	{
		// 예외처리.
		if( mHeroMaterialList.ContainsKey( hero_info.hero_no ) == true )
		{
			return;
		}

		mHeroMaterialList.Add( hero_info.hero_no, hero_info );
		
		NotifyObserver( new cHeroLevelUpMaterialHeroParam( hero_info, true ) );
	}
	
	/// <summary>
	/// Observers receive false only when a stored hero was actually removed.
	/// </summary>
	public void RemoveHeroMaterial( cHeroInfo hero_info )
	{
		// 예외처리.
		if( mHeroMaterialList.ContainsKey( hero_info.hero_no ) == false )
		{
			return;
		}
		
		mHeroMaterialList.Remove( hero_info.hero_no );
		
		NotifyObserver( new cHeroLevelUpMaterialHeroParam( hero_info, false ) );
	}
	
	public bool IsContainHeroMaterial( cHeroInfo hero_info )
	{
		return mHeroMaterialList.ContainsKey( hero_info.hero_no );
	}
	
	public bool IsPossibleAddHeroMaterial( cHeroInfo hero_info )
	{
		if( IsContainHeroMaterial( hero_info) == true ) 
		{
			return false;
		}
		
		if( mHeroMaterialList.Count >= MAX_COUNT )
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 획득하는 용병 경험치.
	/// </summary>
	/// <returns></returns>
	public int GetGainHeroExp()
	{
		// Sums every selected hero's value, giving 0 when nothing is selected.
		int gainExp = 0;
		
		foreach( KeyValuePair<int ,cHeroInfo> pair in mHeroMaterialList )
		{
			gainExp += CalculateExpFormula( pair.Value );
		}
		
		return gainExp;
	}
	
	
	/// <summary>
	/// 용병경험치 계산식.
	/// </summary>
	/// <param name="hero_info"></param>
	/// <returns></returns>
	
	private int CalculateExpFormula( cHeroInfo hero_info )
	{
		DataFormHero heroData =  hero_info.hero_data;
		// Multiplies before dividing, so integer division drops less. With mercenary_exp 100,
		// level 1 gives 100, level 10 gives 100 + 900 / 30 = 130, and level 31 gives 200.
		return heroData.mercenary_exp + (heroData.mercenary_exp * ( hero_info.LevelInfo.Level - 1 ) / 30 );
	}
	
	public void Reset()
	{
		// Observers get the reset notice even when the selection was already empty.
		mHeroMaterialList.Clear();
		
		NotifyObserver( new cHeroLevelUpMaterialResetParam() );
	}
}
