using UnityEngine;

/// <summary>
/// Base of the canvases that follow the app state; each shows or hides its child canvas as it
/// sees fit.
/// </summary>
public abstract class UIStateHandler : MonoBehaviour
{
    public GameObject childCanvas;

    private void OnEnable()
    {
        AppManager.OnStateChanged += OnStateChangedHandler;
    }

    private void OnDisable()
    {
        AppManager.OnStateChanged -= OnStateChangedHandler;
    }

    protected virtual void OnStateChangedHandler(AppManager.AppStates curState)
    {
    }
}
