/*
 * Shows the stored amount for each strengthen-stone resource type. It is rebuilt every frame and
 * skipped while home_land_level is 0.
 */
using System;
using UnityEngine;

public class cUIStrengthenStoneCountInfo : MonoBehaviour
{
	[Serializable]
	public class cStrengthenStoneInfo
	{
		public UILabel Count;
	}

	public cUIStrengthenStoneCountInfo.cStrengthenStoneInfo[] StrengthenStone;

	public void BuildUI()
	{
		cNewLandMyInfo newLandMyInfo = cNewLandManager.Instance.NewLandMyInfo;
		if (newLandMyInfo.m_baseInfo.home_land_level == 0)
		{
			return;
		}
		for (int i = 0; i < this.StrengthenStone.Length; i++)
		{
			// Array element i shows resource type i + 1, so element 0 maps to type value 1.
			this.StrengthenStone[i].Count.text = newLandMyInfo.GetAllStorageAmount((NewLandDefine.LandResourceType)(i + 1)).ToString();
		}
	}

	private void Update()
	{
		this.BuildUI();
	}
}
