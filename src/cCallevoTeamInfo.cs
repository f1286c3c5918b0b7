/*
 * Groups an index, a list of cHeroInfo entries and a leader entry as private fields.
 */
using System.Collections.Generic;

using UnityEngine;

public class cCallevoTeamInfo
{
	private int mIndex;
	private List<cHeroInfo> mHeroInfoList;
	private cHeroInfo mLeader;

}
