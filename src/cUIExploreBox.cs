/*
 * MonoBehaviour that exposes a UISprite reference for inspector assignment.
 */
using UnityEngine;

public class cUIExploreBox : MonoBehaviour {
   public UISprite mIcon;

   public void setData() {
   }
}
