// The battle clock: elapsed battle time (stopped while paused), the speed step the player chose (applied to
// Time.timeScale) and its lock. In play it advances by the frame time; in a hidden simulation by fixed steps,
// so a simulated battle comes out the same for the same seed.
using UnityEngine;

public static class cBattleTimer
{
	// 시뮬레이션 한 스텝 (30 프레임 기준)
	private const float SIMULATE_DELTA_TIME = 1f / 30f;

	// 속도 단계별 배율 (battle_speed_x1 기준): 0 보통, 1 빠르게, 2 빠르게 중의 스킬 연출
	private static readonly float[] SPEED_RATE = { 1f, 2f, 1.5f };

	private static float mElapseTime;
	private static float mDeltaTime;
	private static bool mIsPause = true;
	private static int mSpeed;
	private static float mTimeScale = 1f;
	private static cSubject mNotifier = new cSubject();

	/// <summary>
	/// While set, the speed button only reserves the chosen speed; whoever locked it applies Speed again
	/// with SetSpeedOnly when it unlocks.
	/// </summary>
	public static bool LockSpeed;

	public static float ElapseTime { get { return mElapseTime; } }

	/// <summary>
	/// Time of the last step; 0 while paused.
	/// </summary>
	public static float deltaTime { get { return mDeltaTime; } }

	/// <summary>
	/// The speed step the player chose (0 normal, 1 fast).
	/// </summary>
	public static int Speed { get { return mSpeed; } }

	/// <summary>
	/// Time scale of the speed step now applied.
	/// </summary>
	public static float TimeScale { get { return mTimeScale; } }

	public static void AddObserver(IObserver observer)
	{
		mNotifier.Attach(observer);
	}

	public static void RemoveObserver(IObserver observer)
	{
		mNotifier.Deatch(observer);
	}

	/// <summary>
	/// A new battle: the clock goes back to 0 and stays stopped until Start.
	/// </summary>
	public static void Init()
	{
		mElapseTime = 0f;
		mDeltaTime = 0f;
		mIsPause = true;
	}

	public static void Start()
	{
		mIsPause = false;
	}

	public static void Pause()
	{
		mIsPause = true;
		mDeltaTime = 0f;
	}

	/// <summary>
	/// One step: a frame in play, a fixed step in a hidden simulation.
	/// </summary>
	public static void Update()
	{
		if (mIsPause)
		{
			mDeltaTime = 0f;
			return;
		}

		mDeltaTime = GlobalData.Instance.IsSimulateBattle ? SIMULATE_DELTA_TIME : Time.deltaTime;
		mElapseTime += mDeltaTime;
	}

	/// <summary>
	/// The frame step for scenes that run the clock at the end of the frame (hero preview).
	/// </summary>
	public static void LateUpdate()
	{
		Update();
	}

	/// <summary>
	/// Simulation: an action of the given length has been played out.
	/// </summary>
	public static void UpdateForSimul(float delta_time)
	{
		mElapseTime += delta_time;
	}

	/// <summary>
	/// Sets the player's speed step and applies it; is_save also keeps it for the next battles.
	/// </summary>
	public static void SetSpeed(int speed, bool is_save)
	{
		SetSpeedReserve(speed, is_save);
		SetSpeedOnly(speed);
	}

	/// <summary>
	/// While the speed is locked: takes the player's choice without applying it.
	/// </summary>
	public static void SetSpeedReserve(int speed)
	{
		SetSpeedReserve(speed, true);
	}

	/// <summary>
	/// Applies a speed step to the game's time scale without changing the player's choice.
	/// </summary>
	public static void SetSpeedOnly(int speed)
	{
		mTimeScale = cDataUtil.GetConstant("battle_speed_x1") / 1000f * SPEED_RATE[speed];
		Time.timeScale = mTimeScale;
	}

	/// <summary>
	/// Sets the game's time scale directly (pause, event slow motion); TimeScale keeps the speed step.
	/// </summary>
	public static void SetTimeScale(float time_scale)
	{
		Time.timeScale = time_scale;
	}

	private static void SetSpeedReserve(int speed, bool is_save)
	{
		mSpeed = speed;
		if (is_save)
			cCustomPrefs.SetInt(PlayerPrefsString.GetBattleSpeed(), speed, true);
		mNotifier.Notify(new cUISpeedChange(speed));
	}
}
