/*
 * Level row whose SetData stores the level and packs three point arrays into a jagged array, at
 * indexes 0 to 2 in argument order.
 */
#region using
using UnityEngine;

#endregion

public class DataFormSkillLevelUpInfo : IDataForm
{
	public int level_info;
	public int[][] point;//필요한 포인트 순서 : 정대, 좌, 우

	/// <summary>
	/// The arrays are stored by reference, so later changes to the caller's arrays show up here.
	/// </summary>
	public void SetData(int level, int[] grade1, int[] grade2, int[] grade3)
	{
		level_info = level;
		point = new int[3][];
		point[0] = grade1;
		point[1] = grade2;
		point[2] = grade3;
	}
}
