/*
 * A clickable field stage slot that caches whether its stage is open when SetData runs. On click
 * it either reports the stage and its world through onSelectStage or shows a notice popup.
 */
using UnityEngine;

namespace ETM_FIELD
{
    public class FieldStageSlot : MonoBehaviour
    {
        public delegate void OnSelectStage(DataFormStage stageData, GameObject world);

        public UISprite iconNo;
        public UISprite iconSelect;
        public UISprite[] stars = new UISprite[3];
        public UISprite bg;

        public OnSelectStage onSelectStage;

        DataFormStage _data;
        bool _isOpend;

        [HideInInspector]
        public GameObject world;

        public void SetData(DataFormStage sdata, int idx)
        {
            _data = sdata;

            if (_data == null)
            {
                // With null data the cached open flag keeps its previous value.
                return;
            }

            _isOpend = GlobalData.Instance.UserInfo.mField.IsOpenStage(_data);
        }

        public DataFormStage data
        {
            get
            {
                return _data;
            }
        }

        public bool isOpend
        {
            get
            {
                return _isOpend;
            }
        }

        void OnClick()
        {
            if (!_isOpend)
            {
                // The live check only decides on the popup; the click is still ignored even if the
                // stage has opened since SetData, until SetData runs again.
                if (!GlobalData.Instance.UserInfo.mField.IsOpenStage(_data))
                {
                    Popup.Show(DataString.Get("FIELD_CANT_PRESTAGE"));
                }
                return;
            }
            
            onSelectStage(_data, world);            
        }
    }
}
