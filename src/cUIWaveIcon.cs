/*
 * Wave indicator icon. SetWaveIndex records which wave this icon stands for, and SetCurrentWave
 * shows exactly one of the passed, current or remaining objects by comparing it with the wave in
 * progress. For example, an icon for wave 2 counts as passed when the current wave is 3.
 * ShowEffectObject flashes the highlight only on an active icon in the current state, then hides
 * it after 1.1 seconds.
 */
using UnityEngine;

public class cUIWaveIcon : MonoBehaviour {
	// 通過したウェーブ
	public GameObject passWaveObject;

	// 残りウェーブ
	public GameObject leftWaveObject;

	// 現在のウェーブ
	public GameObject currentWaveObject;

	// 強調演出エフェクト
	public GameObject waveEffectObject;

	// ウェーブ数
	public UILabel currentLabel;


	// 自分のウェーブ番号
	private int m_currentWave;

	/// <summary>
	/// Call this before SetCurrentWave, which compares against the number stored here.
	/// </summary>
	public void SetWaveIndex( int nWave )
	{
		m_currentWave = nWave;
		currentLabel.text = nWave.ToString();
	}

	// 強調演出エフェクトを表示する
	public void ShowEffectObject()
	{
		if( !gameObject.activeSelf ) return;
		if( !currentWaveObject.activeSelf ) return;

		waveEffectObject.SetActive( true );

		Invoke( "HideEffectObject", 1.1f );

	}

	// 強調演出エフェクトで使う「現在のウェーブ番号」をセットする
	public void SetCurrentWave( int nWave )
	{
		// 通過したウェーブ
		if(  m_currentWave < nWave )
		{
			passWaveObject.SetActive( true );
			currentWaveObject.SetActive( false );
			leftWaveObject.SetActive( false );
			waveEffectObject.SetActive( false );
		}
		// 現在のウェーブ
		else if( m_currentWave == nWave )
		{
			passWaveObject.SetActive( false );
			currentWaveObject.SetActive( true );
			leftWaveObject.SetActive( false );
			waveEffectObject.SetActive( false );
		}
		// 残りのウェーブ
		else
		{
			passWaveObject.SetActive( false );
			currentWaveObject.SetActive( false );
			leftWaveObject.SetActive( true );
			waveEffectObject.SetActive( false );
		}
	}

	void HideEffectObject()
	{
		waveEffectObject.SetActive(false);
	}
}
