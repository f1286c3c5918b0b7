/*
 * Holds a list of scene objects that are turned off or on together. Other code reaches HideObject
 * and ShowObject by name through SendMessage, as cActionCameraAnimation does.
 */
using UnityEngine;

public class cCameraActionEventReceiver : MonoBehaviour
{
    public GameObject[] HideObjects;

    private void Start()
    {
    }

    private void Update()
    {
    }

    void HideObject()
    {
        for (int i = 0; i < HideObjects.Length; i++)
        {
            HideObjects[i].gameObject.SetActive(false);
        }
    }

    void ShowObject()
    {
        for (int i = 0; i < HideObjects.Length; i++)
        {
            HideObjects[i].gameObject.SetActive(true);
        }
    }
}
