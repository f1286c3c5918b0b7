/*
 * Keeps UI root objects by type. An inspector-edited list of type/object pairs is copied into a
 * lookup dictionary in Awake. After that, every show, hide, reparent or lookup call goes through
 * the dictionary only, so edits to the list after Awake are not seen by those calls. The other
 * members resize, read, replace and prune the list itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIController : PP.SingletonMonoBehaviour<cUIController>
{

    [System.Serializable]
    public class ManagedObject
    {
        public UITYPE Type;
        public GameObject UIGameObject;
    }

    /// <summary>
    /// Serialized list edited in the inspector; Awake reads it once.
    /// </summary>
    public List<ManagedObject> ManagedObjects = new List<ManagedObject>();
    /// <summary>
    /// Filled only in Awake, holding one root object per UI type.
    /// </summary>
    private Dictionary<UITYPE, GameObject> uiList = new Dictionary<UITYPE, GameObject>();

    public int UIObjectListSize
    {
        get
        {
            // The getter recreates a null list, so the count reads 0 instead of throwing.
            if (ManagedObjects == null) ManagedObjects = new List<ManagedObject>();

            return ManagedObjects.Count;
        }

        set
        {
            // A value equal to the current count, or a negative value, leaves the list untouched.
            if (value == ManagedObjects.Count)  return;
            if (value < 0) return;

            List<ManagedObject> newList = new List<ManagedObject>();

            if (ManagedObjects.Count < value)
            {
                newList.InsertRange(0, ManagedObjects);
                // Growing keeps the existing entries in order and appends empty ones. For example,
                // going from 3 entries to a value of 5 adds two new ManagedObject instances.
                for (int i = 0; i < value - ManagedObjects.Count; i++)
                {
                    newList.Add(new ManagedObject());
                }
            }
            else
            {
                // Shrinking keeps only the first value entries; for example, a value of 2 keeps
                // indexes 0 and 1.
                newList.InsertRange(0, ManagedObjects.GetRange(0, value));
            }

            ManagedObjects = newList;
        }
    }

    [ContextMenu("Delete Empty Object")]
    public void CheckUIObjectList()
    {

        if (ManagedObjects == null || ManagedObjects.Count <= 0) return;

        // Walking backwards keeps the indexes still to be visited valid after each removal.
        for (int i = ManagedObjects.Count - 1; i >= 0; i--)
        {
            if (ManagedObjects[i].UIGameObject == null)
            {
                ManagedObjects.Remove(ManagedObjects[i]);
            }
        }
    }

    public ManagedObject GetUIObjectItem(int index)
    {
        if (ManagedObjects == null || index < 0 || index >= ManagedObjects.Count) return null;

        return ManagedObjects[index];
    }

    public void SetUIObjectItem(int index, ManagedObject obj)
    {
        if (ManagedObjects == null || index < 0 || index >= ManagedObjects.Count) return;
        // Copies the fields into a fresh ManagedObject, so the list does not hold the caller's
        // instance.
        ManagedObject newObj = new ManagedObject();

        newObj.Type = obj.Type;
        newObj.UIGameObject = obj.UIGameObject;

        ManagedObjects[index] = newObj;
    }

    /// <summary>
    /// UI 오브젝트 활성
    /// </summary>
    public bool ShowUI(UITYPE uiTypeNum)
    {
        // Returns false when the type was never registered or was registered with no object.
        if (!uiList.ContainsKey(uiTypeNum)) return false;
        if (uiList[uiTypeNum] == null) return false;
        uiList[uiTypeNum].SetActive(true);
        return true;
    }

    public bool IsShow(UITYPE uiTypeNum)
    {
        if (!ExistUI(uiTypeNum))
            return false;

        return uiList[uiTypeNum].activeSelf;
    }

    public bool ExistUI(UITYPE uiTypeNum)
    {
        if (uiList.ContainsKey(uiTypeNum))
            return true;

        return false;
    }

    /// <summary>
    /// UI 오브젝트 비활성
    /// </summary>
    public void HideUI(UITYPE uiTypeNum)
    {
        if (!uiList.ContainsKey(uiTypeNum)) return;
        if (uiList[uiTypeNum] == null) return;
        uiList[uiTypeNum].SetActive(false);
    }

    /// <summary>
    /// UI를 대상 UI에 추가합니다. ex)(팝업UI,new GameObject(item),pos)
    /// </summary>
    public bool AddUI(UITYPE uiTypeNum, GameObject obj, Vector3 pos)
    {
        if (!uiList.ContainsKey(uiTypeNum)) return false;
        // Parents the object under the type's root and resets its local scale to 1, then places it
        // at pos in the root's local space.
        obj.transform.parent = uiList[uiTypeNum].transform;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.localPosition = pos;
        return true;
    }

    public GameObject GetUIRoot(UITYPE uiTypeNum)
    {
        if (!uiList.ContainsKey(uiTypeNum)) return null;
        return uiList[uiTypeNum];
    }

    public T GetUIRoot<T>(UITYPE uiTypeNum) where T : Component
    {
        GameObject root = GetUIRoot(uiTypeNum);
        if (root != null)
        {
            // Returns null when the root has no component of type T. Callers that call a method on
            // the result need that component to be present.
            return root.GetComponent<T>();
        }
        return default(T);
    }



    void Awake()
    {
        uiList.Clear();
        foreach (ManagedObject m in ManagedObjects)
        {
            if (m != null)
            {
                try
                {
                    // Dictionary.Add throws ArgumentException on a repeated type, and the catch
                    // skips that entry. The first entry for a type therefore wins, and the
                    // duplicate is not hidden. Each registered root starts hidden; an entry with
                    // no object is still added, but HideUI ignores it.
                    uiList.Add(m.Type, m.UIGameObject);
                    HideUI(m.Type);
                }
                catch (System.ArgumentException)
                {
                }
            }
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
