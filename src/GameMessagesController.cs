/*
 * Shows and hides UI messages by switching the active flag of entries in the Messages array. Each
 * named Show and Hide pair uses a fixed index from 0 to 6, so the array needs at least seven
 * entries, in that order.
 */
using UnityEngine;

public class GameMessagesController : MonoBehaviour
{
	public GameObject[] Messages;

	/// <summary>
	/// 0 - Tap to start
	/// 1 - Instructions
	/// 2 - Points
	/// 3 - game end
	/// 4 - win
	/// 5 - camera evviva
	/// </summary>

	public void Show(int i)
	{
		// An index past the end of the array throws IndexOutOfRangeException.
		Messages[i].gameObject.SetActive(true);
	}

	public void Hide(int i)
	{
		Messages[i].gameObject.SetActive(false);
	}

	public void ShowTapToStart()
	{
		Show(0);
	}

	public void HideTapToStart()
	{
		Hide(0);
	}

	public void ShowInstructions()
	{
		Show(1);
	}

	public void HideInstructions()
	{
		Hide(1);
	}

	public void ShowPoints()
	{
		Show(2);
	}

	public void HidePoints()
	{
		Hide(2);
	}

	public void ShowEndMessage()
	{
		Show(3);
	}

	public void HideEndMessage()
	{
		Hide(3);
	}


	public void ShowWinMessage()
	{
		Show(4);
	}

	public void HideWinMessage()
	{
		Hide(4);
	}

	public void ShowCamera1Message()
	{
		Show(5);
	}

	public void HideCamera1Message()
	{
		Hide(5);
	}

	public void ShowCamera2Message()
	{
		Show(6);
	}

	public void HideCamera2Message()
	{
		Hide(6);
	}
}
