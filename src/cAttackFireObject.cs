/*
 * Moves a projectile each frame from where it stood to a target, along an arc. SetMove resets the
 * progress and records the start; SetCurve sets the arc offset. Update turns elapsed time over
 * mTime into a 0..1 fraction, interpolates toward the target's live position plus an offset, and
 * adds the curve weighted by a sine. At the end it sets IsDone, raises OnDamaged once and starts
 * LifeTimeDestroy. That coroutine hides the meshes for LifeTime/30 seconds and then either returns
 * the object to its pool or destroys it.
 */
using UnityEngine;
using System.Collections;

public class cAttackFireObject : MonoBehaviour
{
	/// <summary>
	/// LifeTime is divided by this to get seconds; for example, a LifeTime of 15 waits 0.5 s.
	/// </summary>
	public const float TIME_FACTOR = 30f;
	
	public delegate void CompleteDelegate();
	
	public CompleteDelegate OnDamaged;

	public bool IsDone;
	public bool AutoCompleteDestory = true;
	
	// -------------------------------------------------------------- //
	// Private Variable
	// -------------------------------------------------------------- //
	
	private GameObject mTarget;
	private float mTime;              // Travel the total time to be displayed on the screen.
	private float mLerp = 0;			 // Lerp value (0 to 1)
	private Vector3 mCurve;				// Parabola height.

	private Vector3 mDestPos = Vector3.zero;


	private Vector3 mFirstPosition;   // Start position
	private Quaternion mFirstRot;
	private float mElapseTime = 0;

	public int LifeTime;
	private void Start () 
	{
	}

	// Update is called once per frame
	private void Update () 
	{

		// If IsDone was set from outside while AutoCompleteDestory is still true, the pool is
		// completed right away. Clearing the flag stops Complete from being called again on later
		// frames.
		if (IsDone)
		{
			if (AutoCompleteDestory)
			{
				AutoCompleteDestory = false;
				cPoolObject pool = GetComponent<cPoolObject>();
				if (pool != null)
					pool.Complete();

			}
			return;
		}
		// A lost target ends the flight early and returns the object to its pool; the check below
		// then stops the frame.
		if (mTarget == null)
		{
			AutoCompleteDestory = false;
			cPoolObject pool = GetComponent<cPoolObject>();
			if (pool != null)
				pool.Complete();
		}
		if ((this == null) || (gameObject == null) || (mTarget == null))
			return; 

		mElapseTime += Time.deltaTime;
		mLerp = Mathf.Clamp01(mElapseTime / mTime);

		// location between A(start) to B(finish)
		Vector3 pos = Vector3.Lerp(mFirstPosition, mTarget.transform.position + mDestPos, mLerp);

		// Add parabola height
		// Increase to a certain height.  
		float parabola = mLerp * Mathf.PI;
		// sin(t*pi) is 0 at t = 0 and t = 1 and peaks at 1 when t = 0.5. With mCurve (0,2,0), the
		// object rises 2 units at mid-flight and still lands exactly on the target point.
		float sin = Mathf.Sin(parabola);
		Vector3 add_pos = mCurve * sin;
		pos.x += add_pos.x;
		pos.y += add_pos.y;
		pos.z += add_pos.z;

		// Zeroes any NaN component so a bad input cannot send a NaN into the transform.
		if (float.IsNaN(pos.x))
			pos.x = 0;
		if (float.IsNaN(pos.y))
			pos.y = 0;
		if (float.IsNaN(pos.z))
			pos.z = 0;

		// The object is turned to face its step from the old position to the new one before it
		// moves, so it points along the arc.
		Vector3 temp_pos = gameObject.transform.position;
		Vector3 dir = pos - temp_pos;
		gameObject.transform.LookAt(temp_pos + dir);

		gameObject.transform.position = pos;

		// destroy at the end.
		if (mLerp >= 1.0f)
		{
			IsDone = true;
			if (OnDamaged != null)
			{
				// OnDamaged is cleared after it runs, so it fires only once per SetMove even if
				// Update keeps running.
				OnDamaged();
				OnDamaged = null;
			}
			if (AutoCompleteDestory)
			{
				AutoCompleteDestory = false;
				StartCoroutine(LifeTimeDestroy(gameObject, LifeTime, true));
			}
		}
	}

	/// <summary>
	/// The start point is read from the current transform, so the object must be placed before this
	/// call. pos is an offset added to the target's position every frame, so a moving target is
	/// followed.
	/// </summary>
	public void SetMove(GameObject target, Vector3 pos, float time)
	{
		IsDone = false;
		mLerp = 0;
		mElapseTime = 0;
		mFirstPosition = transform.position;
		mTarget = target;
		
		mTime = time;
		mDestPos = pos;
	}
	
	public void SetCurve(Vector3 curve)
	{
		mCurve = curve;
	}

	/// <summary>
	/// Renderers stay hidden during the wait. When life_time/30 is not above zero, the coroutine
	/// skips both the hiding and the wait. On the pool path the renderers are turned back on before
	/// Complete, so a reused object appears again.
	/// </summary>
	public static IEnumerator LifeTimeDestroy(GameObject obj, int life_time, bool is_object_pool)
	{
		if (obj == null)
			yield break;
		float time = life_time / TIME_FACTOR;
		if (time > 0f)
		{
			MeshFilter[] meshes = obj.GetComponentsInChildren<MeshFilter>();
			for (int i = 0; i < meshes.Length; ++i)
			{
				if (meshes[i] != null && meshes[i].GetComponent<Renderer>() != null)
					meshes[i].GetComponent<Renderer>().enabled = false;
			}
			yield return new WaitForSeconds(time);
			
		}
		
		if (is_object_pool)
		{
			MeshFilter[] meshes = obj.GetComponentsInChildren<MeshFilter>();
			for (int i = 0; i < meshes.Length; ++i)
			{
				if (meshes[i] != null && meshes[i].GetComponent<Renderer>() != null)
					meshes[i].GetComponent<Renderer>().enabled = true;
			}
			cPoolObject timer = obj.GetComponent<cPoolObject>();
			if (timer != null)
				timer.Complete();
				
		}
		else
		{
			GameObject.Destroy(obj);
		}
	}
}
