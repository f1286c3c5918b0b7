/*
 * Places the battle camera at a fraction mPercent (0 to 1) along the nodes of this object's
 * iTweenPath and keeps it aimed at a tagged look-at object. The touch handlers take the
 * OnTouchBegin, OnTouchMove and OnTouchEnd messages that cBattleTouchManager sends to its
 * EventReceiver. A one-finger horizontal drag moves the camera along the path. When the last
 * finger lifts after a drag, TouchDeltaMove repeats that drag with decay. A pinch changes the
 * field of view within MaxScale. m_BindTouchesDict holds the fingers that are down, and m_IsScale
 * tells a pinch from a drag. cBattleView's skill camera is moved and aimed the same way unless it
 * is the current camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 戦闘カメラ.
/// 左右縦横を振り向く事を担当する
/// </summary>
public class cBattleCamera : MonoBehaviour
{
	// ズーム時のスケールファクター
	private const float SCALE_FACTOR = 0.10f;
	// 上下ドラッグ時のカメラ移動のスケールファクター
	private const float DELTA_Y_MOVE_FACTOR = 0.01f;
	// スクロール減衰量
	private const float DELTA_Y_MOVE_DELTA_FACTOR = 0.5f;
	// 左右ドラッグ時のカメラ移動のスケールファクター
	private const float DELTA_X_MOVE_FACTOR = 0.10f;

	private const float DELTA_X_MOVE_DELTA_FACTOR = 0.5f;
	// カメラが振り向く事ができる軸
	public GameObject Rotate;
	// カメラが左右に振り向く事ができる最小値(X)と最大値(Y)
	public Vector2 MaxRotate;
	// カメラが上下に移動できる最小値(X)と最大値(Y)
	public Vector2 MaxHeight;
	// カメラの視野角の最小値(X)と最大値(Y)
	public Vector2 MaxScale;
	
	// カメラの注視対象
	private GameObject mTagertObject = null;
	/// <summary>
	/// Must be assigned. Awake reads its fieldOfView, and every path placement moves this camera.
	/// </summary>
	public Camera Camera;
	/// <summary>
	/// Held touches keyed by UICamera.currentTouchID. Its count is TouchCount, which decides
	/// whether a drag moves the camera and whether a release starts the glide.
	/// </summary>
	private Dictionary<int, UICamera.MouseOrTouch> m_BindTouchesDict;
	private Rect m_CameraBounds;
	
	/// <summary>
	/// Field of view carried between pinches. It starts from the camera's own value in Awake and is
	/// kept inside MaxScale by OnScale.
	/// </summary>
	private float m_CurrentScale;
	
	/// <summary>
	/// Set by a pinch. It blocks OnMove, and it stops the glide on the release that ends the pinch,
	/// after which it is cleared.
	/// </summary>
	private bool m_IsScale;
	
	/// <summary>
	/// Last per-frame drag in screen pixels. It is handed to TouchDeltaMove on release and then
	/// zeroed.
	/// </summary>
	private Vector3 m_TouchDelta;
	
	public Vector3[] mPath = null;
	private bool mActive = true;
	/// <summary>
	/// 0 is the first path node and 1 the last. MoveMap clamps it to that range.
	/// </summary>
	public float mPercent = 0.5f;
	/// <summary>
	/// Path fraction per pixel of horizontal drag. With 0.001, a 100-pixel drag moves mPercent by
	/// 0.1.
	/// </summary>
	public float mTouchMoveSpeed = 0.001f ;
	
	public int TouchCount
	{
		get
		{
			return m_BindTouchesDict.Count;
		}
	}
	
	/// <summary>
	/// Editor menu entry that re-reads the path nodes without moving the camera.
	/// </summary>
	[ContextMenu("updateNodes")]
	void updateNodes()
	{
		iTweenPath itweenPath = GetComponent<iTweenPath>();
		mPath = itweenPath.nodes.ToArray();
		
	}
	
	/// <summary>
	/// initCamera runs before the touch dictionary exists, which works because it never touches the
	/// dictionary.
	/// </summary>
	private void Awake()
	{
		
		
		initCamera();
		m_IsScale = false;
		
		m_BindTouchesDict = new Dictionary<int, UICamera.MouseOrTouch>();
		
		m_CurrentScale = Camera.fieldOfView;
		setMapScale(m_CurrentScale);
	}
	
	void initCamera()
	{
		
		try
		{
			// FindWithTag throws for a tag that is not defined in the project. Each catch turns
			// that into null so the next tag, LookAt and then BattlePosition, is tried.
			mTagertObject = GameObject.FindWithTag("BattleLookAt");
		}
		catch
		{
			mTagertObject = null;
		}
		
		try
		{
			if (mTagertObject == null)
			{
				mTagertObject = GameObject.FindWithTag("LookAt");
			}
		}
		catch
		{
			mTagertObject = null;
		}
		
		try
		{
			if (mTagertObject == null)
			{
				mTagertObject = GameObject.FindWithTag("BattlePosition");
			}
		}
		catch
		{
			mTagertObject = null;
		}
		
		iTweenPath itweenPath = GetComponent<iTweenPath>();
		mPath = itweenPath.nodes.ToArray();
		iTween.PutOnPath(Camera.gameObject, mPath, mPercent);
		
		// The skill camera follows the same path point, but only while it is not the one in use.
		if (cBattleView.mSkillCameraHitCri != null)
		{
			if (cBattleView.CurrentCamera != cBattleView.mSkillCameraHitCri)
			{
				iTween.PutOnPath(cBattleView.mSkillCameraHitCri.gameObject, mPath, mPercent);
			}
		}
		updateCameraLookAt();
	}
	
	/// <summary>
	/// Takes the start fraction from the current wave's data, falling back to 0.5 when the data is
	/// missing or the value is outside 0 to 1. It then places and aims the camera and slides it in.
	/// Any exception ends the method silently.
	/// </summary>
	public void initCameraPosPercent()
	{
		try
		{
			mPercent = 0.5f;
			DataFormStage dataFormStage = GlobalStageSetting.Instance().GetStage();
			if (dataFormStage != null)
			{
				// An out-of-range WaveNo throws here, and the catch below leaves mPercent at 0.5
				// and the camera where it was.
				int waveNo = dataFormStage.waves[GlobalData.Instance.WaveNo];
				DataFormWave dataFormStageWave = GameData.Instance.mWaves.GetWave(waveNo);
				if (dataFormStageWave != null)
				{
					mPercent = dataFormStageWave.mCameraPosPercent;
					if (mPercent < 0 || mPercent > 1)
					{
						mPercent = 0.5f;
					}
				}
			}
			iTweenPath itweenPath = GetComponent<iTweenPath>();
			mPath = itweenPath.nodes.ToArray();
			iTween.PutOnPath(Camera.gameObject, mPath, mPercent);
			if (cBattleView.mSkillCameraHitCri != null)
			{
				if (cBattleView.CurrentCamera != cBattleView.mSkillCameraHitCri)
				{
					iTween.PutOnPath(cBattleView.mSkillCameraHitCri.gameObject, mPath, mPercent);
				}
			}
			updateCameraLookAt();
			
			Vector3 vPos = Camera.gameObject.transform.localPosition;
			// Vector3.left is (-1,0,0), so subtracting it starts the camera 5 units toward local
			// +x. For example, vPos (2,1,0) gives a start of (7,1,0).
			Vector3 vStart = vPos - Vector3.left * 5f;
			Camera.gameObject.transform.localPosition = vStart;
			// At speed 3 the 5-unit slide takes about 1.7 seconds.
			iTween.MoveTo(Camera.gameObject, iTween.Hash("position", vPos, "islocal", true, "speed", 3f, "ignoretimesacle", false, "easetype", iTween.EaseType.linear));
		}
		catch
		{
			
		}
	}
	
	/// <summary>
	/// Needs the target found in initCamera, because both LookAt calls read its transform.
	/// </summary>
	void updateCameraLookAt()
	{
		if (Camera != null)
		{
			Camera.transform.LookAt(mTagertObject.transform);
		}
		
		if (cBattleView.mSkillCameraHitCri != null)
		{
			if (cBattleView.CurrentCamera != cBattleView.mSkillCameraHitCri)
			{
				cBattleView.mSkillCameraHitCri.transform.LookAt(mTagertObject.transform);
			}
		}
	}
	
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	/// <summary>
	/// カメラモードの可動関数。
	/// </summary>
	public void Active()
	{
		mActive = true;
	}
	
	/// <summary>
	/// カメラモードの不可動関数。
	/// </summary>
	public void InActive()
	{
		mActive = false;
		// The glide coroutine is started by name, so stopping it by the same name ends it.
		StopCoroutine("TouchDeltaMove");
	}
	
	/// <summary>
	/// A new touch cancels any glide still running.
	/// </summary>
	private void OnTouchBegin(UICamera.MouseOrTouch touch)
	{
		// キャンセル滑らかに動くのストップ
		StopCoroutine("TouchDeltaMove");
		// タッチするポイント保存
		BindTouch(touch);
	}
	
	/// <summary>
	/// Only the release of the last finger matters. After a pinch it just clears the flag;
	/// otherwise it glides with the last drag delta. m_TouchDelta is then zeroed, so a later tap
	/// without movement passes zero and the glide exits at once.
	/// </summary>
	private void OnTouchEnd(UICamera.MouseOrTouch touch)
	{
		RemoveTouch(touch);
		
		if (TouchCount == 0)
		{
			if (m_IsScale)
			{
				m_IsScale = false;
			}
			else
			{
				// 滑らかに動く
				StartCoroutine("TouchDeltaMove", m_TouchDelta);
			}
		}
		
		m_TouchDelta = Vector3.zero;
	}
	
	/// <summary>
	/// Only single-finger drags move the camera.
	/// </summary>
	private void OnTouchMove(UICamera.MouseOrTouch touch)
	{
		// 1個ポイントタッチする場合
		if (TouchCount == 1)
		{
			OnMove(touch);
		}
		
		if (TouchCount == 2)
		{
		}
	}
	
	// タッチするポイント保存
	private void BindTouch(UICamera.MouseOrTouch touch)
	{
		// Uses UICamera.currentTouchID and currentTouch rather than the parameter. A touch already
		// held is not added twice.
		if (!m_BindTouchesDict.ContainsKey(UICamera.currentTouchID))
			m_BindTouchesDict.Add(UICamera.currentTouchID, UICamera.currentTouch);
	}
	
	// タッチするポイントの保存序列をクリアしました。
	private void RemoveTouch(UICamera.MouseOrTouch touch)
	{
		if (m_BindTouchesDict.ContainsKey(UICamera.currentTouchID))
		{
			m_BindTouchesDict.Remove(UICamera.currentTouchID);
		}
	}
	
	// 指を動かす
	private void OnMove(UICamera.MouseOrTouch touch)
	{
		if (m_IsScale)
			return;
		
		// Pixels moved since the previous frame.
		m_TouchDelta = touch.pos - touch.lastPos;
		
		MoveMap(m_TouchDelta);
	}
	
	/// <summary>
	/// Only delta.x is used. For example, mPercent 0.95 with delta.x 80 and speed 0.001 gives 1.03,
	/// which is clamped to 1. The camera is then repositioned and re-aimed.
	/// </summary>
	private void MoveMap(Vector3 delta)
	{
		if (!mActive)
			return;
		
		mPercent += delta.x * mTouchMoveSpeed;
		if (mPercent < 0f)
		{
			mPercent = 0f;
		}
		else if (mPercent > 1f)
		{
			mPercent = 1f;
		}
		iTween.PutOnPath(Camera.gameObject, mPath, mPercent );
		updateCameraLookAt();
	}
	
	/// <summary>
	/// マップ移動
	/// </summary>
	/// <param name="delta">Delta.</param>
	private void MoveMapOld(Vector3 delta)
	{
		// Turns the Rotate pivot about Y by horizontal drag and moves it vertically by vertical
		// drag. The height is then clamped to MaxHeight and the yaw to MaxRotate.
		if (!mActive)
			return;
		
		// ベースオブジェクトを左右に回転（カメラが上下に回転するイメージで）
		Rotate.transform.Rotate(0f, delta.x * DELTA_X_MOVE_FACTOR, 0f, Space.Self);
		// ベースオブジェクトを上下に移動（カメラが上下に回転するイメージで）
		Rotate.transform.Translate(0f, -delta.y * DELTA_Y_MOVE_FACTOR, 0f, Space.Self);
		
		bool isChange = false;
		
		// 上のひだりのオフセット値であるか
		Vector3 p = Rotate.transform.localPosition;
		if (p.y < MaxHeight.x)
		{
			p.y = MaxHeight.x;
			isChange = true;
		}
		// 上の右のオフセット値であるか
		else if (p.y > MaxHeight.y)
		{
			isChange = true;
			p.y = MaxHeight.y;
		}
		
		// もし頭の方向がかわるなら
		if (isChange)
		{
			Rotate.transform.localPosition = p;
		}
		
		isChange = false;
		
		// 左右のオフセット値であるか
		Vector3 rotation = Rotate.transform.localEulerAngles;
		
		// localEulerAngles gives 0 to 360, so angles above 180 are shifted to negatives. For
		// example, 350 becomes -10 before it is compared with MaxRotate.x.
		if (rotation.y > 180f)
		{
			rotation.y -= 360f;
		}
		
		// 左のオフセット値であるか
		if (rotation.y < 0 && rotation.y < MaxRotate.x)
		{
			isChange = true;
			rotation.y = MaxRotate.x;
		}
		// 右のオフセット値であるか
		else if (rotation.y > 0 && rotation.y > MaxRotate.y)
		{
			isChange = true;
			rotation.y = MaxRotate.y;
		}
		
		// もし頭の方向がかわるなら
		if (isChange)
		{
			Rotate.transform.localEulerAngles = rotation;
		}
	}
	
	/// <summary>
	/// Raises the scale event.
	/// </summary>
	/// <param name="touch">Touch.</param>
	private void OnScale(UICamera.MouseOrTouch touch)
	{
		// Reads the first two held touches in dictionary order, so at least two must be bound.
		// Spreading the fingers lowers the field of view. For example, a distance going from 200
		// to 220 gives s = 2, which turns 60 into 58.
		if (!mActive)
			return;
		
		m_IsScale = true;
		
		float lastDistance, distance;
		
		List<UICamera.MouseOrTouch> touchPointList = new List<UICamera.MouseOrTouch>();
		
		foreach (KeyValuePair<int, UICamera.MouseOrTouch> kvp in m_BindTouchesDict)
		{
			touchPointList.Add(kvp.Value);
		}
		
		// touchPointList[0]は固定のポイント。
		// touchPointList[1]はuiCamera.currentTouchと同じのポイント
		lastDistance = Mathf.Abs(Vector2.Distance(touchPointList[1].lastPos, touchPointList[0].lastPos));
		
		distance = Mathf.Abs(Vector2.Distance(touchPointList[1].pos, touchPointList[0].pos));
		
		// もし対象との距離が短くて行けば 
		// distanceがlastDistance減少の方はプラスの意味になる
		float s = (distance - lastDistance) * SCALE_FACTOR;
		
		m_CurrentScale = Mathf.Clamp(m_CurrentScale - s, MaxScale.x, MaxScale.y);
		
		setMapScale(m_CurrentScale);
	}
	
	private void setMapScale(float scale)
	{
		Camera.fieldOfView = scale;
	}
	
	/// <summary>
	/// 振り向く時に、滑らかに動く状況
	/// </summary>
	/// <returns>The delta move.</returns>
	/// <param name="delta">Delta.</param>
	private IEnumerator TouchDeltaMove(Vector3 delta)
	{
		// Drags under 0.5 pixels on both axes start no glide. Otherwise each frame applies the
		// delta and then moves each component 0.5 toward zero. For example, x = 2 moves by 2, 1.5,
		// 1 and 0.5, then stops after four frames.
		if (Mathf.Abs(delta.x) < 0.5f && Mathf.Abs(delta.y) < 0.5f)
			yield break;
		
		while (delta.x != 0 || delta.y != 0)
		{
			MoveMap(delta);
			
			if (delta.x > 0f)
			{
				delta.x = Mathf.Max(0f, delta.x - 0.5f);
			}
			else if (delta.x < 0f)
			{
				delta.x = Mathf.Min(0f, delta.x + 0.5f);
			}
			
			if (delta.y > 0f)
			{
				delta.y = Mathf.Max(0f, delta.y - 0.5f);
			}
			else if (delta.y < 0f)
			{
				delta.y = Mathf.Min(0f, delta.y + 0.5f);
			}
			
			// Waits one frame per step.
			yield return delta;
		}
	}
	
	/// <summary>
	/// Editor menu entry that places the camera at the clamped mPercent. It aims at the
	/// BattleLookAt object, and a missing tag or object leaves the camera unaimed.
	/// </summary>
	[ContextMenu("SetFirstView")]
	public void SetFirstView()
	{
		iTweenPath path = GetComponent<iTweenPath>();
		
		iTween.PutOnPath(Camera.gameObject, path.nodes.ToArray(), Mathf.Clamp01(mPercent));
		
		try
		{
			Camera.transform.LookAt(GameObject.FindWithTag("BattleLookAt").transform);
		}
		catch
		{
			
		}
	}
}
