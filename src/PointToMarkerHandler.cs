using UnityEngine;
using Vuforia;

/// <summary>
/// Shows a point-at-marker hint whenever no image target is being tracked.
/// </summary>
public class PointToMarkerHandler : MonoBehaviour, ITrackableEventHandler
{
    public GameObject pointToMarkerGO;
    protected TrackableBehaviour.Status m_PreviousStatus;
    protected TrackableBehaviour.Status m_NewStatus;

    protected virtual void Start()
    {
        // find all trackables then register
        TrackableBehaviour[] tbs = GameObject.FindObjectsOfType<TrackableBehaviour>();
        // Registers with every trackable in the scene, so any tracked target hides the hint.
        foreach (TrackableBehaviour tb in tbs)
        {
            if (tb)
                tb.RegisterTrackableEventHandler(this);
        }
    }

    protected virtual void OnDestroy()
    {
        // find all trackables then unregister
        TrackableBehaviour[] tbs = GameObject.FindObjectsOfType<TrackableBehaviour>();
        foreach (TrackableBehaviour tb in tbs)
        {
            if (tb)
                tb.UnregisterTrackableEventHandler(this);
        }
    }

    /// <summary>
    /// Implementation of the ITrackableEventHandler interface
    /// </summary>
    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        m_PreviousStatus = previousStatus;
        m_NewStatus = newStatus;

        // Any detected or tracked state counts as found, including extended tracking.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }

        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NO_POSE)
        {
            OnTrackingLost();
        }
        else
        {
            // For combo of previousStatus=UNKNOWN + newStatus=UNKNOWN|NOT_FOUND
            // Vuforia is starting, but tracking has not been lost or found yet
            // Call OnTrackingLost() to hide the AR content until the trackable has been found
            OnTrackingLost();
        }
    }

    protected virtual void OnTrackingFound()
    {
        // Target is found, so the hint is hidden.
        pointToMarkerGO.SetActive(false);
    }
    protected virtual void OnTrackingLost()
    {
        // The hint shows only once no target in the scene is detected or tracked any more.
        foreach (TrackableBehaviour tb in GameObject.FindObjectsOfType<TrackableBehaviour>())
        {
            if (tb.CurrentStatus == TrackableBehaviour.Status.DETECTED ||
                tb.CurrentStatus == TrackableBehaviour.Status.TRACKED ||
                tb.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
                return;
        }
        pointToMarkerGO.SetActive(true);
    }
}
