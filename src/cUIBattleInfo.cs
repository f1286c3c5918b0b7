/*
 * Battle HUD panel that shows the stage name, the elapsed battle clock refreshed twice a second
 * from cBattleTimer, and the row of wave icons.
 */
using UnityEngine;

public class cUIBattleInfo : MonoBehaviour
{
	public UILabel StageName = null;
	public UILabel CurrentTime = null;
	
	public cUIWaveIcon[] WaveIcon = null;
	public UIGrid WaveProgress = null;

    public cUIMissionDefenceGaugeInfo MissionDefenceGauge = null;

	private float mLastUpdateTime = 0f;

	void Awake()
	{
	}
	
	void Update()
	{
		// The clock refreshes once ElapseTime reaches the stored deadline and sets the next
		// deadline half a second later. At 3.2 s, for example, the next refresh is at 3.7 s.
		if (this.mLastUpdateTime <= cBattleTimer.ElapseTime)
		{
			this.mLastUpdateTime = cBattleTimer.ElapseTime + 0.5f;
			this.SetCurrentTime((int)(cBattleTimer.ElapseTime*1000f));
		}
	}

	public void InitLastUpdateTime()
	{
		this.mLastUpdateTime = 0f;
	}
	
	public void SetStageName(string name)
	{
		this.StageName.text = name;
	}
	
	public void SetCurrentTime(int millisecond)
	{
		if (this.CurrentTime == null || this.CurrentTime.gameObject.activeInHierarchy == false)
			return;

		// Minutes and Seconds are parts of the span, so 75,500 ms shows as "01:15".
		System.TimeSpan time = new System.TimeSpan(0, 0, 0, 0, millisecond);
		int MM = time.Minutes;
		int ss = time.Seconds;
		
		this.CurrentTime.text = string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }

	public void MakeWaveCountIcon(int waveCount)
	{
		// waveCount must not be larger than WaveIcon.Length. The icons are numbered from 1 and the
		// rest are hidden.
		for (int i = 0; i < waveCount; i++)
		{
			this.WaveIcon[i].gameObject.SetActive(true);
			this.WaveIcon[i].SetWaveIndex(i + 1);
		}
		
		for (int i = waveCount; i < this.WaveIcon.Length; i++)
			this.WaveIcon[i].gameObject.SetActive(false);
		
		this.WaveProgress.Reposition();
	}

	public void SetWave(int current, int max /*max index start 0*/, bool immediately = false)
	{
		this.SetWaveProgress(current, max, immediately);
	}

	public void SetWaveProgress(int current, int max /*max index start 0*/, bool immediately)
	{
		for (int i = 0; i < max; i++)
		{
			this.WaveIcon[i].SetCurrentWave(current);
		}
	}

	public void ShowWaveEffect()
	{
        this.WaveIcon[GlobalData.Instance.WaveNo].ShowEffectObject();
	}
}
