/*
 * Shows childCanvas only while the app state is ResetingPwd and hides it for every other state.
 */
using UnityEngine;

public class PasswordResetHandler : UIStateHandler
{
    protected override void OnStateChangedHandler(AppManager.AppStates curState)
    {
        if (curState == AppManager.AppStates.ResetingPwd)
            childCanvas.SetActive(true);
        else
            childCanvas.SetActive(false);
    }
}
