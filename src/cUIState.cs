/*
 * Base class for UI states. The constructor registers each new instance with the cUIStateManager
 * singleton under its id, and the manager then drives OnEnter, OnUpdate, OnExit and IsLoading.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 상태 기본 클래스 
/// </summary>
public abstract class cUIState
{
    private ArrayList objectList_ = new ArrayList();

    public cUIState(STATE_ID id)
    {
        // AddState ignores an id that is already registered, so a second instance with the same id
        // is not added.
        PP.SingletonMonoBehaviour<cUIStateManager>.Instance.AddState(id, this);
        ID = id;
        IsEnter = false;
    }

    public STATE_ID ID { get; set; }
    public string SceneName { get; set; }
    public bool IsEnter { get; set; }


    /// UI 종속 오브젝트들..
    public void AddStateObject(GameObject obj)
    {
        objectList_.Add(obj);
    }

    /// UI 종속 오브젝트 삭제
    public void DestroyStateObject()
    {
        foreach (GameObject obj in objectList_)
        {
            if (obj != null)
            {
                obj.transform.parent = null;
                UnityEngine.Object.DestroyObject(obj);
            }
        }

        objectList_.Clear();
    }

    public ArrayList GetStateObjects()
    {
        // Returns the live list itself, not a copy.
        return objectList_;
    }

    public abstract bool OnEnter(); // 상태 진입
    public abstract void OnUpdate(); // 상태 갱신
    public abstract void OnExit(); // 상태 나감
    public abstract bool IsLoading();
}
