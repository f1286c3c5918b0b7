/*
 * Declares a popup class that adds no members to PopupBase.
 */
using UnityEngine;

public class cUIExploreExplain : PopupBase
{
}
