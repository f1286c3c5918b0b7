/*
 * Drives the start button: SetData sets the label and a cost display of icon and amount, and
 * GameStart plays a one-second animation before invoking the callback.
 */
using System.Collections;
using UnityEngine;

public class cUIHeroManagementStartGameButton : MonoBehaviour
{
    public UILabel Text;
    public GameObject[] NeedParent;
    public UISprite[] NeedIcon;
    public UILabel[] NeedAmount;

    public void GameStart(PopupBase.ResultHandler callback = null)
    {
        base.StartCoroutine(ieSpendSwordAni(callback));
    }

    /// <summary>
    /// Locks the screen without an image and shows NeedParent[1], so the array needs at least two
    /// entries. It then waits one second, unlocks, and calls callback if one is given; input stays
    /// blocked for that second.
    /// </summary>
    private IEnumerator ieSpendSwordAni(PopupBase.ResultHandler callback = null)
    {
        ScreenLock.Instance.LockWithoutImg();
        this.NeedParent[1].SetActive(true);
        yield return new WaitForSeconds(1f);
        ScreenLock.Instance.UnLock();
        if (callback != null)
        {
            callback();
        }
    }

    public void SetData(string button_text, string need_icon, int need_count)
    {
        // With no cost the cost display is hidden; a positive count shows it and sets the
        // icon and amount.
        if (need_count <= 0)
        {
            for (int i = 0; i < this.NeedParent.Length; i++)
            {
                this.NeedParent[i].SetActive(false);
            }
        }
        else
        {
            // Only the first NeedParent is shown here; every icon and amount entry gets the same
            // sprite and count.
            this.NeedParent[0].SetActive(true);
            for (int i = 0; i < this.NeedIcon.Length; i++)
            {
                this.NeedIcon[i].spriteName = need_icon;
            }
            for (int i = 0; i < this.NeedAmount.Length; i++)
            {
                this.NeedAmount[i].text = need_count.ToString();
            }
        }
        this.Text.text = button_text;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
