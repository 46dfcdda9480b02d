/*
 * Sets the Vuforia camera's focus mode at start: continuous autofocus when autofocus is true,
 * otherwise trigger autofocus.
 */
using UnityEngine;
using Vuforia;

public class EnableAutofocus : MonoBehaviour {

	public bool autofocus = true;

	void Start () {
		if (autofocus) {
			CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		} else {
			CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
		}
	}

}
