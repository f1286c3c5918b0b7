/*
 * Shows a field-opening popup. Start starts the Popup_open animation and the sound cue together. A
 * coroutine then waits for the clip's length and closes the popup itself. SetData fills the
 * labels: normal fields get a formatted field number, and other field types leave it blank.
 */
using System.Collections;

using UnityEngine;

public class cUIFirstFieldPopup : PopupBase {
   public Animation PopupAnimation;
   public UILabel FieldNo;
   public UILabel FieldName;

   public override void Start() {
      base.Start();

      StartCoroutine(this.PlayAnimation());
      SoundNewCommingPlay();
   }
   public void SetData(DataFormField form)
   {
      if (form.fieldType == Types.FIELD_TYPE_NORMAL) {
         FieldNo.text = string.Format(DataString.Get("UI_TEXT_FIELD_OPEN_FIELD_NO"), form.worldNo);
      }
      else {
         FieldNo.text = string.Empty;
      }
      FieldName.text = form.worldName;
   }


   private IEnumerator PlayAnimation()
   {
      PopupAnimation.Play("Popup_open");
      var clip = PopupAnimation.GetClip("Popup_open");
      // Waiting for the clip length lets the opening animation finish before ClosePopup runs.
      yield return new WaitForSeconds(clip.length);

      this.ClosePopup();
   }

   private void SoundNewCommingPlay(){
      ESoundManager.Instance.Play(1871);
   }


}
