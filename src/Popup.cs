/*
 * Shows a message popup in one of two forms: OK with one callback, or yes/no with two. Init stores
 * the callbacks and Show decides which buttons are visible. Yes and No hide the popup before
 * calling their callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Popup : MonoBehaviour
{
	public delegate void PopupDelegate();
	
	public Text messageText;
	public GameObject okButton;
	public GameObject yesButton;
	public GameObject noButton;
	
	PopupDelegate okCallback;
	Action yesCallback;
	Action noCallback;
	
	public void Init(string text, PopupDelegate callback)
	{
		okCallback = callback;
		Show(text, true);
	}
	
	/// <summary>
	/// Callbacks stored by an earlier Init of the other form remain, but their buttons are hidden.
	/// </summary>
	public void Init(string text, Action yesAction, Action noAction)
	{
		yesCallback = yesAction;
		noCallback = noAction;
		Show(text, false);
	}
	
	void Show(string text, bool isOkPopup)
	{
		messageText.text = text;
		okButton.SetActive(isOkPopup);
		yesButton.SetActive(!isOkPopup);
		noButton.SetActive(!isOkPopup);
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	// The callback decides whether the popup hides (UIController passes HidePopup).
	public void OkPressed()
	{
		okCallback();
	}
	
	public void YesPressed()
	{
		// Hiding first lets the callback call Init again and leave the popup showing.
		Hide();
		yesCallback();
	}
	
	public void NoPressed()
	{
		Hide();
		noCallback();
	}
}
