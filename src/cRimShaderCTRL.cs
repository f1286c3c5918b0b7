/*
 * Animates a _Gain colour on a list of renderers' materials between a start and an end colour,
 * using an iTween value that loops ping-pong by default. setDataCustom picks preset 1 or 4, and
 * other numbers do nothing. setData stores the settings and starts the tween, and stopAni stops
 * it. mbStartAni keeps a second start from adding another tween while one runs.
 */
using UnityEngine;

public class cRimShaderCTRL : MonoBehaviour
{
	public Renderer[] mRenderers;
	public Color	mScolor;
	public Color	mEcolor;
	public float	mTime;
    public float mRimPower;
	public iTween.LoopType mLoopType;
	public iTween.EaseType mEaseType;
	
	private bool	mbStartAni = false;
	
	/// <summary>
	/// アニメーションを止めます。
	/// </summary>
	public void stopAni()
	{
		iTween.Stop(this.gameObject);
		mbStartAni = false;
	}
	
	/// <summary>
	/// セットNoを元に、色とライト移動の速度を変更します
	/// </summary>
	/// <param name="shader_set_no"> セットNo </param>
	/// <param name="renderer"> レンダラー</param>
	public void setDataCustom(int shader_set_no, Renderer[] renderer)
	{
		switch (shader_set_no)
		{
			case 1:
				setData(renderer, new Color(0.6f, 0.6f, 0f, 1), new Color(1f, 1f, 0f, 1), 1f, -1.5f, iTween.EaseType.linear);
				break;
			case 4:
				setData(renderer, new Color(0.9f, 0.75f, 0.75f, 1), new Color(0.92f, 0.92f, 0.3f, 1), 1f, -1.5f, iTween.EaseType.linear);
				break;
		}
	}
	
	// アニメーションデータをセットする
	private void setData(Renderer[] renderer , Color s_color, Color e_color, float time, 
						float rimpow = -0.5f, iTween.EaseType easy_type = iTween.EaseType.linear, iTween.LoopType loop_type = iTween.LoopType.pingPong )
	{
		// New settings are stored even while a tween runs, and fnUpdateTime reads them on its next
		// step.
		mRenderers		= renderer;
		mScolor			= s_color;
		mEcolor			= e_color;
		mTime			= time;
		mRimPower		= rimpow;
		mEaseType		= easy_type;
		mLoopType		= loop_type;
		startAni();
	}
	
	/// <summary>
	/// アニメーションを始めます。
	/// </summary>
	private void startAni()
	{
		if (mbStartAni)
		{
			return;
		}
		mbStartAni = true;
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", mTime, "ignoretimescale", false, "easetype"/*ease type．linerはただそのまま行く*/, mEaseType, "looptype"/*地点と地点の間によるby loop type．pingPongは行ったり来たように行く*/, mLoopType, "onupdate", "fnUpdateTime", "oncomplete"/*完了した後で命令*/, "fnCompleteTime"));
	}
	
	// マテリアルカラーをかえる(ライトの動き)
	private void fnUpdateTime(float t)
	{
		if (mRenderers != null)
		{
			for( int i=0; i<mRenderers.Length ;i++ )
			{
				if( mRenderers[i] == null)
				{
					continue;
				}
				Renderer tRenderer = mRenderers[i];
				
				// t runs from 0 to mTime, so t / mTime runs from 0 to 1. For preset 1 at halfway,
				// red and green are both 0.8 and blue is 0.
				float r = Mathf.Lerp(mScolor.r, mEcolor.r, t / mTime);
				float g = Mathf.Lerp(mScolor.g, mEcolor.g, t / mTime);
				float b = Mathf.Lerp(mScolor.b, mEcolor.b, t / mTime);
				
				// Setting the colour through material gives each renderer its own material
				// instance instead of changing the shared one.
				tRenderer.material.SetColor("_Gain", new Color(r, g, b, 1.0f));
			}
		}
	}
	
	// アニメーション完了時に開始フラグを戻す
	private void fnCompleteTime()
	{
		// Clears the flag so startAni can run again.
		mbStartAni = false;
	}
}
