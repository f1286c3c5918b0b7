/*
 * Drives a fury pickup taken from an object pool. SetData must come first: it stores the view and
 * the data and sizes the object by type. Run makes it fly out and bounce down near
 * BattlePosition's height. After a 0.3-second wait, gotoUI moves it into UI camera space and
 * tweens it to the fury gauge. gotoUIComplete then returns it to the pool and adds data.Point
 * through BattleController. WaitObject instead blinks it for five seconds and returns it with no
 * points, and OnClickObject cuts that short with an immediate move to the gauge.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cFuryObjectAction : MonoBehaviour
{
    private const float WAIT_TIME = 5f;

    /// <summary>
    /// Set by SetData. Update does nothing until the view and its UI camera exist.
    /// </summary>
    private cBattleView mView;
    private cFuryObjectData mData;
    private bool mIsMoveEffect = false;
    private Vector3 mStartPos = Vector3.zero;
    /// <summary>
    /// Blink timer and blink interval used by WaitUpdate.
    /// </summary>
    private float current = 0;
    private float showTime = 0.5f;

    void Start()
    {
    }

    /// <summary>
    /// Faces the UI camera once gotoUI has moved the object to its layer, and the battle's current
    /// camera before that.
    /// </summary>
    void Update()
    {
        if (mView == null || mView.BattleUI == null || mView.BattleUI.MainUICamera == null)
        {
            return;
        }
        else
        {
            if (this.gameObject.layer == mView.BattleUI.MainUICamera.gameObject.layer)
            {
                this.transform.rotation = mView.BattleUI.MainUICamera.transform.rotation;
            }
            else
            {
                this.transform.rotation = cBattleView.CurrentCamera.transform.rotation;
            }
        }

        if (mIsMoveEffect)
        {
        }
    }

    /// <summary>
    /// Type A to E gives a scale from 0.5 down to 0.1, and any other type gives 0.2. The scale also
    /// sets the landing height in getTargetPos.
    /// </summary>
    public void SetData(cBattleView view, cFuryObjectData data)
    {
        mView = view;
        mData = data;
        switch (data.Type)
        {
            case cFuryObjectData.EType.A:
                {
                    transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                }
                break;
            case cFuryObjectData.EType.B:
                {
                    transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

                }
                break;
            case cFuryObjectData.EType.C:
                {
                    transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

                }
                break;
            case cFuryObjectData.EType.D:
                {
                    transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

                }
                break;
            case cFuryObjectData.EType.E:
                {
                    transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

                }
                break;
            default:
                transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                break;
        }
    }

    public void Run()
    {
        fly();
    }

    /// <summary>
    /// x and z ease to the target over 0.8 seconds. y rises 0.2 over the first 0.2 seconds, then a
    /// second tween delayed by 0.2 bounces down for 0.6 seconds, so all axes end together. Only
    /// that last tween calls flyComplete. The earlier Stop keeps older tweens from fighting these.
    /// </summary>
    private void fly()
    {
        Vector3 start = this.transform.position;
        Vector3 end = getTargetPos();
        float scale = 0.8f;
        float time = 0.6f;
        iTween.Stop(this.gameObject);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", start.x, "to", end.x, "time", scale, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "flyUpdateX"));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", start.y, "to", start.y + 0.2f, "time", scale - time, "easetype", iTween.EaseType.easeInQuad, "onupdate", "flyUpdateY"));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", start.y + 0.2f, "to", end.y, "delay", scale - time, "time", time, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "flyUpdateY", "oncomplete", "flyComplete"));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", start.z, "to", end.z, "time", scale, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "flyUpdateZ"));
    }

    /// <summary>
    /// Each axis tween writes only its own component, so the parallel tweens do not overwrite one
    /// another.
    /// </summary>
    private void flyUpdateX(float x)
    {
        Vector3 position = this.transform.position;
        position.x = x;
        this.transform.position = position;
    }

    private void flyUpdateY(float y)
    {
        Vector3 position = this.transform.position;
        position.y = y;
        this.transform.position = position;
    }

    private void flyUpdateZ(float z)
    {
        Vector3 position = this.transform.position;
        position.z = z;
        this.transform.position = position;
    }

    private void flyComplete()
    {
        StartCoroutine("gotoUI", 0.3f);
    }

    /// <summary>
    /// Keeps x and z, takes BattlePosition's height, adds a random -1.5 to 1.5 on x and z, and
    /// lifts by localScale.y. For example, type A over a BattlePosition at y 0 lands at y 0.5.
    /// </summary>
    private Vector3 getTargetPos()
    {
		Vector3 pos = mView.BattlePosition.transform.position;
		return new Vector3 (this.transform.position.x, pos.y,this.transform.position.z) + new Vector3 (cBattleRandom.Range (-1.5f, 1.5f), this.transform.localScale.y, cBattleRandom.Range (-1.5f,1.5f));
    }

    /// <summary>
    /// Maps the world position through the battle camera's viewport onto the UI camera, so the
    /// object stays at the same screen spot. Changing the layer switches Update to the UI camera's
    /// rotation. The scale shrinks by 0.35, so 0.5 becomes 0.175.
    /// </summary>
    private IEnumerator gotoUI(float waitTime)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        mIsMoveEffect = false;

        Vector3 viewPort = mView.BattleCamera.WorldToViewportPoint(this.transform.position);
        Vector3 uiPos = mView.BattleUI.MainUICamera.ViewportToWorldPoint(viewPort);
        uiPos.z = 0;
        this.transform.position = uiPos;
        this.gameObject.layer = mView.BattleUI.MainUICamera.gameObject.layer;
        this.transform.localScale *= 0.35f;

        iTween.Stop(this.gameObject);
        iTween.MoveTo(this.gameObject, iTween.Hash("position", mView.BattleUI.UICommand.FuryGaugePointTarget.position, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "gotoUIComplete"));
    }

    /// <summary>
    /// Returns the object to the pool before granting mData.Point.
    /// </summary>
    private void gotoUIComplete()
    {
        this.GetComponent<cPoolObject>().Complete();

        mView.BattleController.GetFuryPoint(mData.Point);
    }

    /// <summary>
    /// Stops the wait and blink and makes the renderer visible again, since blinking may have
    /// hidden it. It then moves to the gauge without a delay.
    /// </summary>
    void OnClickObject()
    {
        StopCoroutine("WaitObject");
        iTween.Stop(this.gameObject);
        GetComponent<Renderer>().enabled = true;

        StartCoroutine("gotoUI", 0);
    }

    /// <summary>
    /// A 0 to 1 tween over WAIT_TIME drives the blinking. When it ends, the object goes back to the
    /// pool and grants no points.
    /// </summary>
    IEnumerator WaitObject()
    {
        current = 0;
        iTween.Stop(this.gameObject);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "time", WAIT_TIME, "easetype", iTween.EaseType.linear, "onupdate", "WaitUpdate"));

        yield return new WaitForSeconds(WAIT_TIME);

        this.GetComponent<cPoolObject>().Complete();
    }

    /// <summary>
    /// The blink interval shrinks with progress: 2.5 seconds below 0.5, then 0.3, 0.2 and 0.1, and
    /// 0.05 from 0.8 on. For example, a = 0.65 toggles visibility every 0.2 seconds of cBattleTimer
    /// time.
    /// </summary>
    void WaitUpdate(float a)
    {
        if (a >= 0.8f)
        {
            showTime = 0.05f;
        }
        else if (a >= 0.7f)
        {
            showTime = 0.1f;
        }
        else if (a >= 0.6f)
        {
            showTime = 0.2f;
        }
        else if (a >= 0.5f)
        {
            showTime = 0.3f;
        }
        else
        {
            showTime = 2.5f;
        }

        current += cBattleTimer.deltaTime;
        if (current > showTime)
        {
            current = 0;
            GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
        }
    }
}
