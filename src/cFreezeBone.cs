/*
 * Keeps an object pinned to another transform's world position, copying it in LateUpdate after the
 * frame's Update moves; rotation and scale are not copied.
 */
using UnityEngine;

// 움직이지 않고 몸에 고정합니다.(과거 프레임워크의 프리이즈 본 함수를 대체합니다.)
public class cFreezeBone : MonoBehaviour
{
    private Transform mParent;
    private Transform mMyTransform;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void LateUpdate()
    {
        if ( mMyTransform != null && mParent != null )
        {
            mMyTransform.position = mParent.position;
        }
    }

    //- public interface ---------------------------
    public void SetData(Transform parent)
    {
        // A null parent is ignored, leaving any earlier target in place; otherwise the object
        // snaps there at once.
        if ( parent == null )
        {
            return;
        }
        mMyTransform = transform;
        mParent = parent;

        mMyTransform.position = mParent.position;
    }
    //----------------------------------------------
}
