/*
 * An empty popup type that adds nothing to PopupBase.
 */
using UnityEngine;

public class cPopupInfiniteTowerUserInfo : PopupBase {


}
