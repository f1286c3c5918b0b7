/*
 * One row of a scrolling chat list. setData shows a line as name : message, or the message alone,
 * in the line's colour. selectItem looks in the message for a hero name and, failing that, an
 * equipment name.
 */
using UnityEngine;
using System.Collections.Generic;

public class cChattingLine : cUIScrollListBase {

	public UILabel mLblMsg;

	cChat.cChattingLineInfo mItem;
	cChat	mMain;

	public void setData(cChat main, cChat.cChattingLineInfo item)
	{
		mMain = main;
		mItem = item;
		string msg;

		// A name that is null, empty or a single space shows the message alone.
		if (item.name != null && item.name != " " && item.name.Length > 0)
			msg = item.name + " : " + item.msg;
		else
			msg = item.msg;

		mLblMsg.text = msg;
		mLblMsg.color = item.clr;
	}

	void Start () {
	
	}
	
	void Update () {
	}

	void selectItem()
	{
		if(checkHero() == false)
		{
			checkEquip();
		}
	}

	/// <summary>
	/// Substring match in list order: the first hero whose name appears wins, and only whether one
	/// was found is returned.
	/// </summary>
	bool checkHero()
	{
		DataFormHero msgHero = null;
		List<DataFormHero> heroes = GameData.Instance.mHeros.toListForChatting();
		string s = mItem.msg;
		for( int i = 0; i < heroes.Count; i++ )
		{

			if( s.Contains (heroes[i].name))
			{
				msgHero =  heroes[i];
				break;
			}
		}
		if(msgHero != null)
		{
			return true;
		}
		
		return false;
	}

	bool checkEquip()
	{
		DataFormEquip msgEquip = null;
		List<DataFormEquip> equips = GameData.Instance.mEquip.toList();
		string s = mItem.msg;
		for( int i = 0; i < equips.Count; i++ )
		{
			
			if( s.Contains (equips[i].mName))
			{
				msgEquip =  equips[i];
				break;
			}
		}
		if(msgEquip != null)
		{
			return true;
		}
		
		return false;
	}
}
