/*
 * Scrolls the main texture of the renderer's shared material over time, also in edit mode. Because
 * the shared material is changed, every renderer using it scrolls too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVAnim : MonoBehaviour
{
    public Renderer	mr;
    public Vector2	Speed	= new Vector2(0.0f, 0.5f);

    //////////////////////////////////////////////////////////////////////////

    void Start()
    {
        this.mr	= this.GetComponent<Renderer>();
    }

    public void SetSpeed(float x, float y)
    {
        this.Speed	= new Vector2(x, y);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(this.mr == null || this.mr.sharedMaterial == null)
        {
            return;
        }

   		// The offset is computed fresh from Time.time each frame rather than accumulated.
   		Vector2 OffsetAdd	= Time.time * this.Speed;

		// Only one unit is removed, so Time.time 5 with speed 0.5 turns 2.5 into 1.5.
		if (OffsetAdd.x <= -1.0f)
            ++OffsetAdd.x;
		else if(OffsetAdd.x >= 1.0f)
            --OffsetAdd.x;

        if (OffsetAdd.y <= -1.0f)
            ++OffsetAdd.y;
		else if(OffsetAdd.y >= 1.0f)
            --OffsetAdd.y;

        this.mr.sharedMaterial.SetTextureOffset("_MainTex", OffsetAdd);
	}
}
