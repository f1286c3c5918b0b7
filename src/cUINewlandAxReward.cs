/*
 * Plays one of three axe reward animations, chosen by count, and schedules the popup to close once
 * the animation has had time to finish. Closing then runs the optional callback.
 */
using UnityEngine;

public class cUINewlandAxReward : PopupBase
{
	public delegate void AxRewardDelegate();

	private AxRewardDelegate	AxRewardCallback	= null;
	private const string		REWARD_AX_1			= "popup_plunder_ax";
	private const string		REWARD_AX_2			= "popup_plunder_ax2";
	private const string		REWARD_AX_3			= "popup_plunder_ax3";
	/// <summary>
	/// 報酬アニメーション
	/// </summary>
	public Animation			m_Animation			= null;
	private string				m_currentAniName	= REWARD_AX_1;
	

	public void SetAxCount( int nCount, AxRewardDelegate _callback = null  )
	{
		AxRewardCallback	= _callback;

		// Counts 1, 2 and 3 close after 1.0, 1.4 and 1.9 seconds. Any other count schedules no
		// close and plays the clip chosen earlier, which is initially popup_plunder_ax.
		if ( nCount == 1 )
		{
			m_currentAniName = REWARD_AX_1;
			Invoke( "ClosePopup", 1.0f );
		}
		else if ( nCount == 2 )
		{
			m_currentAniName = REWARD_AX_2;
			Invoke( "ClosePopup", 1.4f );
		}
		else if ( nCount == 3 )
		{
			m_currentAniName = REWARD_AX_3;
			Invoke( "ClosePopup", 1.9f );
		}
		m_Animation.Play(m_currentAniName);
	}

	public override void ClosePopup()
	{
		// The callback runs after the base close has finished.
		base.ClosePopup();

		if( AxRewardCallback != null )
		{
			AxRewardCallback();
		}
	}

	private void Awake()
	{
		// Stopped on Awake, so no clip plays until SetAxCount chooses one.
		m_Animation.Stop();
	}
}
