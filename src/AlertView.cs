/*
 * The content of the alert prefab (Resources "AlertView" / "AlertViewMobile") that
 * Shell.ShowAlertView instantiates: headline, message, an optional picture and one button. The
 * button calls the given action with its label and then hides the alert (Shell.HideAlertView).
 *
 * Fields the prefab sets: headlineText, messageText, buttonText, button, picture (may be null).
 */
using UnityEngine;
using System;

public class AlertView : MonoBehaviour
{
	public tk2dTextMesh headlineText;
	public tk2dTextMesh messageText;
	public tk2dTextMesh buttonText;
	public tk2dUIItem button;
	public Renderer picture;

	private string buttonLabel;
	private Action<string> buttonAction;

	public void SetContent(string headline, string text, string buttonLabel, Texture2D texture, Action<string> buttonAction)
	{
		this.buttonLabel = buttonLabel;
		this.buttonAction = buttonAction;

		headlineText.text = headline;
		headlineText.Commit();
		messageText.text = text;
		messageText.Commit();
		buttonText.text = buttonLabel;
		buttonText.Commit();

		if (picture != null) {
			if (texture != null) {
				picture.material.mainTexture = texture;
			}
			picture.enabled = texture != null;
		}

		button.OnClick -= OnButton;
		button.OnClick += OnButton;
	}

	void OnDestroy()
	{
		if (button != null) {
			button.OnClick -= OnButton;
		}
	}

	void OnButton()
	{
		button.OnClick -= OnButton;
		if (buttonAction != null) {
			buttonAction(buttonLabel);
		}
		Shell.Instance.HideAlertView();
	}
}
