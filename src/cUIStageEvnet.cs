/*
 * Popup bases for stage events that are driven by string parameters; the boss variant shows a
 * nickname and a name.
 */
using UnityEngine;

/// <summary>
/// ステージイベントのUI基底クラス.
/// </summary>
public abstract class cStageEventUIBase : PopupBase
{
	public abstract void SetData(string[] param);
}

/// <summary>
/// ボスコマンドの出現表示のUI.
/// </summary>
public class cUIStageEvnetBossBase : cStageEventUIBase
{
	public UILabel Nick;
	public UILabel Name;
	//0がニックネーム
	//1が名前
	public override void SetData (string[] param)
	{
		// param must hold at least two entries: index 0 is the nickname and index 1 is the name.
		Nick.text = param[0];
		Name.text = param[1];
	}
}
