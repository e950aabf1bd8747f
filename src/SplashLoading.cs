/*
 * Shows the splash while the TunnelRush scene loads, keeping it up for at least minDisplayTime
 * seconds. Start may first lower the resolution, then runs two coroutines that share
 * splashCompleted: one sets it after a real-time wait, and the other polls it each frame before
 * letting the loaded scene activate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using VelnoLia;
using VelnoLia.TunnelRush;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class SplashLoading : MonoBehaviour
{

    //Init
    [SerializeField] private ProgressBarFilled pb;
    [SerializeField] private GameObject blackScreen;
    public float minDisplayTime = 2.5f;
    private bool splashCompleted;

    private void Start()
    {
        // Keeps the screen's aspect ratio at a height of 720. For example, a 1920x1080 screen
        // gives 1920/1080*720 = 1280, so 1280x720. The change is made only when both sides shrink.
        var w = (int)((float)Screen.width / Screen.height * 720);
        var h = 720;
        if((w < Screen.width) && (h < Screen.height))
        {
            Debug.Log(string.Format("Changing resolution from {0}x{1} to {2}x{3}", Screen.width, Screen.height, w, h));
            StartCoroutine(SkipFrames(5));
            Screen.SetResolution(w, h, true);
        }
        StartCoroutine(WaitMinTime());
        StartCoroutine(LoadGameScene());
    }

    IEnumerator SkipFrames(int numOfFrames)
    {
        blackScreen.SetActive(true);
        for (int i = 0; i < numOfFrames; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        blackScreen.SetActive(false);
    }
    
    IEnumerator WaitMinTime()
    {
        yield return new WaitForSecondsRealtime(minDisplayTime);
        Debug.Log("MinWaitTime Completed");
        splashCompleted = true;
    }

    IEnumerator LoadGameScene()
    {
        Debug.Log("START Load Async");
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("TunnelRush");
        // While activation is held off, progress stops near 0.9 and isDone stays false, so the bar
        // stays below 100 until splashCompleted allows activation.
        asyncLoad.allowSceneActivation = false;

        while (!asyncLoad.isDone)
        {
            if (pb) {
                pb.CurrentValue = asyncLoad.progress * 100;
            }
            if (splashCompleted)
                asyncLoad.allowSceneActivation = true;

            yield return new WaitForEndOfFrame();
        }
    }
}
