/*
 * Loads the scene that matches each AppManager state change asynchronously, covering the switch
 * with an instance of loadingCanvasPrefab. That instance is destroyed once loading is done. States
 * without a case, such as ResetingPwd, leave the current scene as it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneHandler : MonoBehaviour
{
    public GameObject loadingCanvasPrefab;
    
    private GameObject loadingGO;

    private AppManager.AppStates lastState;

    private const string AuthScene = "AuthScene";
    private const string MapScene = "MapScene";
    private const string ARScene = "ARScene";
    private const string AgendaScene = "AgendaScene";
    private const string AboutScene = "AboutScene";
    private const string CreditsScene = "CreditsScene";
    private const string AboutARScene = "AboutARScene";

    private void Awake()
    {
        // Survives scene loads, so its state-change subscription and any running load coroutine
        // continue after the old scene unloads.
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        AppManager.OnStateChanged += OnStateChangedHandler;
    }

    private void OnDisable()
    {
        AppManager.OnStateChanged -= OnStateChangedHandler;
    }

    private void OnStateChangedHandler(AppManager.AppStates currentState)
    {
        switch (currentState)
        {
            case AppManager.AppStates.LoggedOut:
                StartCoroutine(LoadNextScene(AuthScene));
                break;
            case AppManager.AppStates.OnMap:
                StartCoroutine(LoadNextScene(MapScene));
                break;
            case AppManager.AppStates.OnAgenda:
                StartCoroutine(LoadNextScene(AgendaScene));
                break;
            case AppManager.AppStates.OnAR:
                StartCoroutine(LoadNextScene(ARScene));
                break;
            case AppManager.AppStates.OnAbout:
                StartCoroutine(LoadNextScene(AboutScene));
                break;
            case AppManager.AppStates.OnCredits:
                StartCoroutine(LoadNextScene(CreditsScene));
                break;
            case AppManager.AppStates.OnAboutAR:
                StartCoroutine(LoadNextScene(AboutARScene));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Yields one frame at a time until the async load completes, then removes the loading canvas;
    /// allowSceneActivation keeps its default, so the new scene activates as soon as it is loaded.
    /// </summary>
    private IEnumerator LoadNextScene(string sceneName)
    {
        ShowLoading();

        // With only a name, LoadSceneAsync uses single mode and replaces all loaded scenes.
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
        while (!async.isDone)
            yield return null;

        HideLoading();
    }

    private void ShowLoading()
    {
        loadingGO = Instantiate(loadingCanvasPrefab);
    }

    private void HideLoading()
    {
        Destroy(loadingGO);
    }
}
