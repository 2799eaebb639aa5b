/*
 * Runs the transition to another scene. LoadLevel shows the loader, raises onLevelUnloadEvent and
 * plays the background fade after the given delay. When that fade ends, a coroutine fills the
 * progress bar over three seconds, plays the closing fade, waits 0.4 seconds, raises
 * onNewSceneLoading and starts loading the scene by build index. Initialize must run first to
 * cache the bar and the coroutine runner.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public event Action onNewSceneLoading = delegate { };
    public event Action onLevelUnloadEvent = delegate { }; 

    public TweenAlpha mainBackgroundFadeOut;
    public TweenAlpha fadeInOnEnd;
    [Space(5)]
    public bool setActiveAfterStart;

    public static LevelLoader Instance { get; private set; }

    private UISlider bar;

    private bool isInitialiazed;

    private IAdjuster adjuster;
    private Action<IEnumerator> coroutineExecuter;

    public void Initialize(Action<IEnumerator> coroutineExecuter,IAdjuster adjuster)
    {
        if (isInitialiazed)
        {
            return;
        }

        this.adjuster = adjuster;
        this.coroutineExecuter = coroutineExecuter;
        bar = GetComponentInChildren<UISlider>();

        // The loader stays hidden after startup unless setActiveAfterStart is set.
        gameObject.SetActive(setActiveAfterStart);

        Instance = this;
        isInitialiazed = true;
    }

    public void Adjust(Vector2 size)
    {
        // Stretches the bar's x scale by size.x before the adjuster runs, e.g. a scale of 1 with
        // size.x 1.2 gives 1.2.
        bar.transform.localScale = new Vector3(bar.transform.localScale.x * size.x, 1, 1);

       adjuster.Adjust(bar.transform, size);
    }

    public void FadeOut()
    {
        mainBackgroundFadeOut.ResetToBeginning();
        mainBackgroundFadeOut.PlayForward();
    }

    public void LoadLevel(int levelIndex = 0,float fadeOutDelay = 0)
    {
        gameObject.SetActive(true);
        onLevelUnloadEvent();
        mainBackgroundFadeOut.delay = fadeOutDelay;
        FadeOut();
       
        mainBackgroundFadeOut.AddOnFinished(() =>
        {
            if (coroutineExecuter != null)
            {
                // Uses the injected runner when one is given, otherwise runs the coroutine on this
                // object.
                coroutineExecuter(LoadAsyncWithDelay(levelIndex, 3f));
            }
            else
            {
                StartCoroutine(LoadAsyncWithDelay(levelIndex,3));
            }
        });
    }

    public void LoadMainMenu()
    {
        // The main menu is build index 0, with a two-second delay before the fade.
        LoadLevel(0,2);
    }

    IEnumerator LoadAsyncWithDelay(int levelIndex,float loadTime)
    {
        {
            float time = 0;
            while ( time < loadTime)
            {
                // The value rises with elapsed time, e.g. 1.5 of 3 seconds gives 0.5; the loop
                // exits before reaching 1.
                bar.value = time / loadTime;
                yield return null;

                time += Time.deltaTime;
            }
        }
        fadeInOnEnd.PlayForward();
        yield return new WaitForSeconds(0.4f);
        onNewSceneLoading();

        SceneManager.LoadSceneAsync(levelIndex);
    }
}
