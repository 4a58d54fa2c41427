/*
 * Waits a set real-time span, then logs a timeout and prints LeanTest's summary if its tests have
 * not finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeanTester : MonoBehaviour {
    public float timeout = 15.0f;

    public void Start()
    {
        StartCoroutine(timeoutCheck());
    }

    private IEnumerator timeoutCheck()
    {
        // Real time since startup ignores time scale, so the timeout still runs out while the game
        // is paused.
        float pauseEndTime = Time.realtimeSinceStartup + timeout;
        while(Time.realtimeSinceStartup < pauseEndTime) 
        {
            yield return 0;
        }
        
        if(!LeanTest.testsFinished) 
        {
            Debug.Log(LeanTest.formatB("Tests timed out!"));
            LeanTest.overview();
        }
    }
}
