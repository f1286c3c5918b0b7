/*
 * Component that holds a tutorial_id string; its Start and Update are empty.
 */
using UnityEngine;

public class cTutorialStartChecker : MonoBehaviour
{
    public string tutorial_id;

    void Start()
    {
    }

    void Update()
    {

    }
}
