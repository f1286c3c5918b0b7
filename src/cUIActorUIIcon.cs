/*
 * Buff or debuff marker with a stack count: UpdateIcon picks the background sprite and writes
 * Count, and SetDepth stacks icon, background and label in rising draw order.
 */
using UnityEngine;

public class cUIActorUIIcon : MonoBehaviour
{
    public UISprite BG;
    public UISprite Icon;
    public UILabel CountLabel;

    public int Count = 0;

    void Awake()
    {
    }

    public void UpdateIcon(bool isBuff)
    {
        // The label position is saved before the sprite swap and written back after it.
        Vector3 pos = CountLabel.transform.localPosition;
        BG.spriteName = isBuff ? "Buffe_01" : "DBuffe_01";
        CountLabel.transform.localPosition = pos;

        CountLabel.text = Count.ToString();
    }

    public void SetDepth(int depth)
    {
        Icon.depth = depth;
        BG.depth = depth + 1;
        CountLabel.depth = depth + 2;
    }
}
