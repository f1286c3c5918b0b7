/*
 * Shows a multi-fire count as "current / max", with the current value wrapped in color tags, plus
 * a per-shot cost. Init shows zero for both.
 */
using UnityEngine;

public class cMultiFire : MonoBehaviour 
{
	public const int FIRE_MAX_CNT = 10;		// 連射回数

	public UILabel mCount;				// MAX連射数
	public UILabel mCost;				// 1回あたりのコスト

	//-----------------------
	// 初期化処理
	public void Init(int max)
	{
		UpdateCount(0, max);
		UpdateCost(0);
	}

	//-----------------------
	// カウント更新
	public void UpdateCount(int cur , int max)
	{
		mCount.text = LocalDefine.GetConcatString(new object[] { "<00ff00>",cur, "<->", " / ", max });
	}

	//-----------------------
	// コスト更新
	public void UpdateCost(int cost)
	{
		// Groups thousands, e.g. 12345 shows as "12,345".
		mCost.text = cost.ToString("#,##0");
	}
}
