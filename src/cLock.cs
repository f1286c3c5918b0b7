/*
 * Shows a tooltip while pressed and hides it a set time after release. doPress turns it on and
 * stops the timer, and doRelease restarts the timer. Update hides the tooltip once the accumulated
 * time exceeds ShowLifeTime, which is past 2 seconds with the default.
 */
using UnityEngine;

public class cLock : MonoBehaviour
{
    public float ShowLifeTime = 2;
    public GameObject TooltipObj;
    private float time = 0;
    private bool bClick = false;

    private void Update()
    {
        if (bClick == false) return;

        time += Time.deltaTime;

        bClick = ShowLifeTime >= time;

        if (bClick == false && TooltipObj != null)
        {
            TooltipObj.SetActive(false);
        }
    }

    private void doPress()
    {
        bClick = false;

        if (TooltipObj != null)
        {
            TooltipObj.SetActive(true);
        }
    }

    private void doRelease()
    {
        time = 0;
        bClick = true;
    }



}
