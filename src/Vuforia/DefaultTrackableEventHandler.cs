using System;
using UnityEngine;

namespace Vuforia
{
    public class TrackingEventArgs : EventArgs
    {
        public TrackingEventArgs(bool track)
        {
            this.track = track;
        }

        public bool track { get; set;}
    }

    /// <summary>
    /// Shows what stands on the target while it is found and hides it while it is lost, and tells
    /// the OnTracking listeners which of the two it is.
    /// </summary>
    public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        protected TrackableBehaviour mTrackableBehaviour;

        public event EventHandler<TrackingEventArgs> OnTracking;

        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            bool found = newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;

            foreach (Renderer component in GetComponentsInChildren<Renderer>(true))
                component.enabled = found;

            foreach (Collider component in GetComponentsInChildren<Collider>(true))
                component.enabled = found;

            if (OnTracking != null)
                OnTracking(this, new TrackingEventArgs(found));
        }
    }
}
