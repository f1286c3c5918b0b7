/*
 * Holds a stop callback that disables a node's Scale modifier and lerps all three scale axes
 * toward zero by t.
 */
using UnityEngine;

namespace PP
{
    public class PPCustomEvents : MonoBehaviour
    {
        public void StopType_Scale(float t, PPNode node)
        {
            node.DisableModifier(NodeModifierData.EType.Scale);
            node.ScaleX = Mathf.Lerp(node.ScaleX, 0.0f, t);
            node.ScaleY = Mathf.Lerp(node.ScaleY, 0.0f, t);
            node.ScaleZ = Mathf.Lerp(node.ScaleZ, 0.0f, t);
        }
    }   
}
