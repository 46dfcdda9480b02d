/*
 * Accepts pointer clicks on this object but takes no action.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtons : MonoBehaviour, IPointerClickHandler {
	
	public void OnPointerClick(PointerEventData eventData)
	{
		
	}
}
