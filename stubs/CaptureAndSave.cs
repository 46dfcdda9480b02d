// Stand-in for the CaptureAndSave screenshot plug-in, which no registry serves: a full-screen shot
// is a Texture2D the size of the Screen, blank since nothing is rendered, handed to the listeners.
using System;
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
	public void GetFullScreenShot()
	{
		CaptureAndSaveEventListener.Raise(new Texture2D(Screen.width, Screen.height));
	}
}

public static class CaptureAndSaveEventListener
{
	public static event Action<Texture2D> onScreenShotInvoker;

	internal static void Raise(Texture2D texture)
	{
		if (onScreenShotInvoker != null)
			onScreenShotInvoker(texture);
	}
}
