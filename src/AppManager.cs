using UnityEngine;

/// <summary>
/// Holds the app's states and tells the scene and canvas handlers when the state changes.
/// </summary>
public class AppManager : MonoBehaviour
{
    public enum AppStates { LoggedOut, ResetingPwd, OnMap, OnAgenda, OnAR, OnAbout, OnCredits, OnAboutAR };

    public delegate void StateChanged(AppStates curState);
    public static event StateChanged OnStateChanged;

    public void ChangeState(AppStates newState)
    {
        OnStateChanged.Invoke(newState);
    }
}
