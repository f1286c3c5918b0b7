/*
 * Scrolls a map object over the XZ plane by drag, by a tweened move to a point, or by gliding
 * after release, and every path clamps it to the mE bounds. myOnDrag moves it and flags a drag; a
 * release after a drag makes myOnPress set mAcc, which Update decays. mFirstPos, taken in Awake,
 * lets restoreFirstPosition undo scrolling.
 */
using UnityEngine;

[System.Serializable]
public class cFieldScrollMap3D : MonoBehaviour 
{	
	protected const int _dRELEASE = 0;
	protected const int _dFORWARD = 1;
	protected const int _dBACK = 2;
	protected const int _dLEFT = 3;
	protected const int _dRIGHT = 4;
	
	public GameObject mMapObject;
	public Camera mMapCamera;

	public float mSpeed = 0.005f;

	public bool m_Is2DMap = false;
	protected Vector3 mFirstPos;
	
	public cFieldCircles mCircles;	
	
	protected float mAcc;
	protected float mAccSpeed = 0.5f;
	protected int mState;
	protected ScrollDelegate mScrollDelegate;
	protected Vector3 mMove;
	
	public float mELeft = -3F;
	public float mETop = -12F;
	public float mERight = 3F;
	public float mEBottom = -5F;
	protected bool mbDrag = false;
	
	private void Awake()
	{
		this.mFirstPos = mMapObject.transform.position;
	}
	
	// Use this for initialization
	private void Start () 
	{
		mState = _dRELEASE;
	}
	
	public void restoreFirstPosition()
	{
		this.mMapObject.transform.position = this.mFirstPos;
	}

	
	/// <summary>
	/// The target drops y, shifts x by -0.1 and, on 3D maps, z by -2.4 before clamping: point
	/// (1,0,0) becomes x 0.9, z -2.4, then z clamps to -5 with the default bounds.
	/// </summary>
	public void tryScroll(Vector3 pt, float time, ScrollDelegate scroll_delegate) 
	{
		Vector3 v3 = new Vector3(pt.x, 0, pt.z);
		mScrollDelegate = scroll_delegate;
		v3.x -= 0.1f;
		if (!m_Is2DMap)
			v3.z -= 2.4f;
		
		v3 = alignMap(v3);					
		
		v3.y = mMapObject.transform.position.y;
		// When the map is already there no tween will call back, so the delegate runs at once.
		if (mMapObject.transform.localPosition == v3) 
		{
			onCompleteTryScroll(); 
			return;
		}		

		iTween.MoveTo(mMapObject,
			iTween.Hash("position", v3,
						"time", time,
						"easetype", iTween.EaseType.linear,
						"islocal", false,
						"ignoretimescale", false,
						"oncompletetarget", this.gameObject,
						"oncomplete", "onCompleteTryScroll"));
	}
	
	private void onCompleteTryScroll()
	{
		if (mScrollDelegate != null) 
			mScrollDelegate();
	}
	
	public void myOnDrag(Vector2 delta)
	{
		mMove = new Vector3(-delta.x, 0, -delta.y);		
		mMapObject.transform.Translate(mMove * mSpeed);
		mMapObject.transform.position = alignMap(mMapObject.transform.position);
		mbDrag = true;
	}
	
	public void myOnPress(bool pressed)
	{
		// A release after a drag starts a glide at 0.1, while a press, or a release with no drag,
		// stops any glide.
		mAcc = (pressed || (mbDrag == false)) ? 0 : 0.1f;

		if (!pressed)
			mbDrag = false;
	}

	/// <summary>
	/// Reads true while a glide is still decaying.
	/// </summary>
	public bool isMapScroll
	{
		get
		{
			return mAcc != 0;
		}
	}
	
	public void myScrollMove(Vector2 delta)
	{
		mMove = new Vector3(-delta.x, 0, -delta.y);		
		mMapObject.transform.Translate(mMove * mSpeed);
	}
	
	private void Update ()
	{
		if (mAcc > 0)
		{
			mMapObject.transform.Translate(mMove * mAccSpeed * mAcc * Time.deltaTime );
			// Each frame mAcc loses 3.7*deltaTime of itself, about 6% at 60 fps; it falls below
			// zero only when deltaTime exceeds about 0.27 s.
			mAcc -= mAcc * Time.deltaTime * 3.7f;
			if (mAcc < 0)
			{
				mAcc = 0;
				mbDrag = false;
			}
		}
		
		mMapObject.transform.position = alignMap(mMapObject.transform.position);
	}
	
	public void initAlignMap()
	{
		mMapObject.transform.position = alignMap(mMapObject.transform.position);
	}
	
	/// <summary>
	/// Clamps x to [mELeft, mERight] and z to [mETop, mEBottom], which is -12 to -5 with the
	/// defaults.
	/// </summary>
	private Vector3 alignMap(Vector3 v3)
	{
		if (v3.x < mELeft)
			v3.x = mELeft;
		else if (v3.x > mERight)
			v3.x = mERight;
			
		if (v3.z < mETop)
			v3.z = mETop;
		else if (v3.z > mEBottom)
			v3.z = mEBottom;
		
			
		return v3;
	}
	
	private float distance(Vector2 a, Vector2 b)
	{
		return (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y);
	}
	
		
	public delegate void ScrollDelegate();
}
