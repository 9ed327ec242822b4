// A plain stand-in for Vuforia's image tracking, which can't run here: ChangeStatus plays the
// camera's part.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, NOT_FOUND, NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        private Status status;
        private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get { return status; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            handlers.Add(handler);
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            return handlers.Remove(handler);
        }

        /// <summary>
        /// Sets the new status and tells each registered handler the previous and the new one.
        /// </summary>
        public void ChangeStatus(Status newStatus)
        {
            Status previousStatus = status;
            status = newStatus;
            foreach (ITrackableEventHandler handler in handlers.ToArray())
                handler.OnTrackableStateChanged(previousStatus, newStatus);
        }
    }
}
