/*
 * Drop bounces a reward on y: it rises 0.2 over 0.2 seconds, then bounces down to endY over 0.6
 * seconds. Run raises it to world height 1 over 0.5 seconds while spinning it one full turn, then
 * returns it to the pool.
 */
using UnityEngine;

public class cGetRewardAnimation : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Drop(float startY, float endY)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", startY, "to", startY + 0.2f, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad, "onupdate", "flyUpdateY"));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", startY + 0.2f, "to", endY, "delay", 0.2f, "time", 0.6f, "easetype", iTween.EaseType.easeOutBounce, "onupdate", "flyUpdateY"));
    }

    private void flyUpdateY(float y)
    {
        Vector3 position = this.transform.position;
        position.y = y;
        this.transform.position = position;
    }

    public void Run()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("y", 1, "islocal", false, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "DestroyObject"));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0f, "islocal", false, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "AlphaUpdate"));
    }

    private void DestroyObject()
    {
        this.gameObject.GetComponent<cPoolObject>().Complete();
    }

    /// <summary>
    /// v runs from 1 to 0 and is used only as a turn. For example, v = 0.5 gives a yaw of 180
    /// degrees.
    /// </summary>
    void AlphaUpdate(float v)
    {
        this.transform.localEulerAngles = new Vector3(0f, (1 - v) * 360f, 0f);
    }
}
