/*
 * Popup type deriving from PopupBase that adds no members of its own.
 */
using UnityEngine;
using LitJson;

public class cCommandChoiceBase : PopupBase
{

}
