// Stand-in for the Vuforia AR SDK and the phone's camera (namespace Vuforia): the camera keeps the
// focus mode it is given, and a trackable's status is set by the host (OnTrackerUpdate), which
// tells every registered handler, as the SDK does when the camera finds or loses the target.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }

		public static CameraDevice Instance { get; } = new CameraDevice();

		public FocusMode focusMode { get; private set; }

		public bool SetFocusMode(FocusMode mode)
		{
			focusMode = mode;
			Debug.Log("Camera focus mode: " + mode);
			return true;
		}
	}

	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

		readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

		public Status CurrentStatus { get; private set; }

		// The new handler is told the current status at once: NOT_FOUND until the target is found.
		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			handlers.Add(handler);
			handler.OnTrackableStateChanged(CurrentStatus, CurrentStatus);
		}

		public void OnTrackerUpdate(Status newStatus)
		{
			Status previous = CurrentStatus;
			CurrentStatus = newStatus;
			foreach (ITrackableEventHandler handler in handlers.ToArray())
				handler.OnTrackableStateChanged(previous, newStatus);
		}
	}

	public class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }

	public class CloudRecoAbstractBehaviour : MonoBehaviour { }

	public class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
}
