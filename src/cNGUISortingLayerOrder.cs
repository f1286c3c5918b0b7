/*
 * Applies a renderer sorting order to the NGUI draw call of each listed widget, retrying every
 * frame until at least one widget's draw call exists, then removes this component.
 */
using System;
using UnityEngine;

public class cNGUISortingLayerOrder : MonoBehaviour
{
    [Serializable]
    public class Data
    {
        public UIWidget Widget;

        public int SortingOrder;
    }

    private bool mIsSortingOrder;

    public cNGUISortingLayerOrder.Data[] Widgets;

    private void Start()
    {
    }

    private void Update()
    {
        if (!this.mIsSortingOrder)
        {
            for (int i = 0; i < this.Widgets.Length; i++)
            {
                UIPanel panel = this.Widgets[i].Widget.panel;
                if (!(null == panel))
                {
                    UIDrawCall uIDrawCall = panel.FindDrawCall(this.Widgets[i].Widget);
                    if (null != uIDrawCall)
                    {
                        // A widget with no panel or draw call yet is skipped, and it is only
                        // retried if no widget succeeded in this same frame.
                        uIDrawCall.GetComponent<Renderer>().sortingOrder = this.Widgets[i].SortingOrder;
                        this.mIsSortingOrder = true;
                    }
                }
            }
        }
        if (this.mIsSortingOrder)
        {
            UnityEngine.Object.Destroy(this);
        }
    }
}
