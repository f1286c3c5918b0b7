/*
 * Popup for picking an attribute from three options. Each select handler stores an attribute code
 * and shows only its own marker in SelectObject. Cancel closes the popup.
 */
using UnityEngine;

public class cUIPopupAttributeChange : PopupBase
{
    public delegate void AttributeChangeDelegate( int nAttribute );
    public GameObject[] SelectObject;

    public UILabel ChangeCost;

    /// <summary>
    /// Starts at 1, the code for the first option.
    /// </summary>
    private int nAttribute = 1;

    public AttributeChangeDelegate OnAttributeChangeCallback;

    private void OnSelect1()
    {
        nAttribute = 1;

        SelectObject[ 0 ].SetActive( true );
        SelectObject[ 1 ].SetActive( false );
        SelectObject[ 2 ].SetActive( false );
    }

    private void OnSelect2()
    {
        // The second button stores 3 and the third stores 2, so the button order differs from the
        // code order.
        nAttribute = 3;

        SelectObject[ 0 ].SetActive( false );
        SelectObject[ 1 ].SetActive( true );
        SelectObject[ 2 ].SetActive( false );
    }

    private void OnSelect3()
    {
        nAttribute = 2;

        SelectObject[ 0 ].SetActive( false );
        SelectObject[ 1 ].SetActive( false );
        SelectObject[ 2 ].SetActive( true );
    }

    private void OnSelect4()
    {
        
    }

    private void OnCancelButton()
    {
        ClosePopup();
    }
}
