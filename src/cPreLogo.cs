/*
 * Waits each frame until the native permission check reports complete, then preloads, pauses 0.3
 * seconds and loads the "0_Logo" scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class cPreLogo : MonoBehaviour {

    private void Awake()
    {
        Util.UpdateResolution();
        StartCoroutine(doNext());
    }
    private IEnumerator doNext()
    {
        while (true)
        {
            if (Native.GetCheckPermissionsComplete()) 
                break;

            yield return 0;
        }

        Native.ydadviewPreLoad();

        //연출을 위해0.3 초 delay
        yield return new WaitForSeconds(0.3f);
		
		UnityEngine.SceneManagement.SceneManager.LoadScene ("0_Logo");
    }
}
