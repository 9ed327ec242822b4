/*
 * Checks that app state changes drive scene loading, the password reset canvas, the pop-up panels,
 * the marker hint and the icon spin. Each test builds its own objects in the empty scene that
 * SceneTest gives it. Scene loads run one frame behind: ChangeState shows a loading canvas at
 * once, and Engine.PlayFrame completes the switch and removes it. Tracking changes arrive through
 * TrackableBehaviour.ChangeStatus, which calls every registered handler with the previous and new
 * status.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class AppStateTests : SceneTest
{
    [Fact]
    public void EachStateLoadsItsSceneBehindTheLoadingCanvas()
    {
        // The prefab is itself a Canvas in the scene, so counting Canvas objects tells whether a
        // loading copy is up: 1 means the prefab alone, 2 means the prefab plus a shown copy.
        GameObject loadingCanvas = new GameObject("Loading");
        loadingCanvas.AddComponent<Canvas>();
        new GameObject("Scenes").AddComponent<SceneHandler>().loadingCanvasPrefab = loadingCanvas;
        AppManager app = new GameObject("App").AddComponent<AppManager>();
        Dictionary<AppManager.AppStates, string> scenes = new Dictionary<AppManager.AppStates, string>
        {
            { AppManager.AppStates.LoggedOut, "AuthScene" }, { AppManager.AppStates.OnMap, "MapScene" },
            { AppManager.AppStates.OnAgenda, "AgendaScene" }, { AppManager.AppStates.OnAR, "ARScene" },
            { AppManager.AppStates.OnAbout, "AboutScene" }, { AppManager.AppStates.OnCredits, "CreditsScene" },
            { AppManager.AppStates.OnAboutAR, "AboutARScene" },
        };

        // For every state, right after ChangeState there are 2 canvases and the old scene is still
        // active. One frame later the mapped scene is active and the count is back to 1. Each
        // scene in the map differs from the one before it, so the NotEqual check holds on every
        // pass.
        foreach ((AppManager.AppStates state, string scene) in scenes)
        {
            app.ChangeState(state);
            Assert.Equal(2, Object.FindObjectsOfType<Canvas>().Length);
            Assert.NotEqual(scene, SceneManager.GetActiveScene().name);
            Engine.PlayFrame();
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Assert.Single(Object.FindObjectsOfType<Canvas>());
        }

        // ResetingPwd has no entry in the map. The test expects no loading copy, and expects
        // AboutARScene, the last scene loaded, to stay active after the frame.
        app.ChangeState(AppManager.AppStates.ResetingPwd);
        Assert.Single(Object.FindObjectsOfType<Canvas>());
        Engine.PlayFrame();
        Assert.Equal("AboutARScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PasswordResetCanvasShowsOnlyWhileResetting()
    {
        // The reset canvas is a child of the handler's object. The test expects it active only
        // while the state is ResetingPwd.
        PasswordResetHandler handler = new GameObject("PasswordReset").AddComponent<PasswordResetHandler>();
        handler.childCanvas = new GameObject("ResetCanvas");
        handler.childCanvas.transform.parent = handler.transform;
        AppManager app = new GameObject("App").AddComponent<AppManager>();

        // No frame is played between the calls, so the canvas must switch within ChangeState
        // itself.
        app.ChangeState(AppManager.AppStates.ResetingPwd);
        Assert.True(handler.childCanvas.activeSelf);
        app.ChangeState(AppManager.AppStates.LoggedOut);
        Assert.False(handler.childCanvas.activeSelf);
    }

    [Fact]
    public void ShowPopUpShowsOnePanelWithItsTitleAndMessage()
    {
        // ShowPopUp is expected to activate the panel chosen by its bool, deactivate the other
        // one, and fill that panel's TitleText and DescriptionText children.
        PopUpHandler popUp = new GameObject("PopUp").AddComponent<PopUpHandler>();
        popUp.successPanel = Panel(popUp, "Success");
        popUp.errorPanel = Panel(popUp, "Error");

        popUp.ShowPopUp(true, "Saved", "The password was changed.");
        Assert.Equal((true, false), (popUp.successPanel.activeSelf, popUp.errorPanel.activeSelf));
        Assert.Equal(("Saved", "The password was changed."), Texts(popUp.successPanel));

        popUp.ShowPopUp(false, "Failed", "Try again.");
        Assert.Equal((false, true), (popUp.successPanel.activeSelf, popUp.errorPanel.activeSelf));
        Assert.Equal(("Failed", "Try again."), Texts(popUp.errorPanel));
    }

    private static GameObject Panel(PopUpHandler popUp, string name)
    {
        GameObject panel = new GameObject(name);
        panel.transform.parent = popUp.transform;
        new GameObject("TitleText").AddComponent<Text>().transform.parent = panel.transform;
        new GameObject("DescriptionText").AddComponent<Text>().transform.parent = panel.transform;
        return panel;
    }

    /// <summary>
    /// Reads the panel's texts back as (title, description), looking the children up by the same
    /// names that Panel gives them.
    /// </summary>
    private static (string, string) Texts(GameObject panel)
    {
        return (panel.transform.Find("TitleText").GetComponent<Text>().text, panel.transform.Find("DescriptionText").GetComponent<Text>().text);
    }

    [Fact]
    public void MarkerHintHidesWhileATargetIsDetectedOrTracked()
    {
        // The second trackable, other, checks that its NOT_FOUND does not bring the hint back
        // while target is TRACKED.
        TrackableBehaviour target = new GameObject("Target").AddComponent<TrackableBehaviour>();
        TrackableBehaviour other = new GameObject("Other").AddComponent<TrackableBehaviour>();
        PointToMarkerHandler hint = new GameObject("Hint").AddComponent<PointToMarkerHandler>();
        hint.pointToMarkerGO = new GameObject("Arrow");
        hint.pointToMarkerGO.transform.parent = hint.transform;
        Engine.PlayFrame();

        // DETECTED, TRACKED and EXTENDED_TRACKED hide the arrow, and the other three statuses show
        // it. Each change is checked right after ChangeStatus, with no frame played.
        foreach ((TrackableBehaviour.Status status, bool shown) in new[] {
            (TrackableBehaviour.Status.DETECTED, false), (TrackableBehaviour.Status.NOT_FOUND, true),
            (TrackableBehaviour.Status.TRACKED, false), (TrackableBehaviour.Status.NO_POSE, true),
            (TrackableBehaviour.Status.EXTENDED_TRACKED, false), (TrackableBehaviour.Status.UNKNOWN, true) })
        {
            target.ChangeStatus(status);
            Assert.Equal(shown, hint.pointToMarkerGO.activeSelf);
        }

        target.ChangeStatus(TrackableBehaviour.Status.TRACKED);
        other.ChangeStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(hint.pointToMarkerGO.activeSelf);
    }

    [Fact]
    public void POIIconTurnsOneDegreeAFrame()
    {
        POIIconBehaviour icon = new GameObject("Icon").AddComponent<POIIconBehaviour>();
        Engine.PlayFrame();
        Engine.PlayFrame();

        // Two frames at one degree each give a y angle of 2, with x and z left at 0.
        Assert.Equal(new Vector3(0, 2, 0), icon.transform.eulerAngles);
    }
}
