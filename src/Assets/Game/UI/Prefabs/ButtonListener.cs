using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	/// <summary>
	/// A void method with a bool parameter.
	/// Pass true if button is pressed,
	/// pass false if button released.
	/// </summary>
	public event Action<bool> OnPressed = delegate {};

	/// <summary>
	/// The empty default delegate lets OnPressed fire with no subscribers. Down sends true and up
	/// sends false.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData){
		OnPressed(true);
	}

	public void OnPointerUp(PointerEventData eventData){
		OnPressed(false);
	}
}
