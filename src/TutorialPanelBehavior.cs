/*
 * A tutorial text box. It shows either the arrow border or the plain border, and puts the content
 * into the large label when there is no header and into the small label otherwise. The panel
 * widget fades in and out through the inherited widget fade helpers. It also exposes the two
 * sub-panels that the tutorial UI drives.
 */
using UnityEngine;

public class TutorialPanelBehavior : WidgetFadeBehavior
{
	public UILabel headerLabel;
	public UILabel smallContentLabel;
	public UILabel largeContentLabel;
	public UILabel continueLabel;
	public UIWidget panelWidget;
	public UIWidget arrowBorder;
	public UIWidget normalBorder;
	public TutorialSubPanelBehavior subActionPanel;
	public TutorialSubPanelBehavior sequentialPanel;
	
	public void Start() {
		continueLabel.text = "tap to continue";
	}
	
	public void ShowHeaderPanel(string headerMessage, string contentMessage, bool isHeader) {
		// Despite the parameter name, true selects the arrow border; the header text is handled
		// separately below.
		if(isHeader) {
			arrowBorder.alpha = 1f;
			normalBorder.alpha = 0f;
		} else {
			normalBorder.alpha = 1f;
			arrowBorder.alpha = 0f;
		}
		headerLabel.text = headerMessage;
		
		// An empty header moves the content to the large label, as SetTutorialBoxText does by
		// passing string.Empty.
		if(string.IsNullOrEmpty(headerMessage)) {
			largeContentLabel.text = contentMessage;
			smallContentLabel.text = string.Empty;
		} else {
			largeContentLabel.text = string.Empty;
			smallContentLabel.text = contentMessage;
		}
		
		FadeIn(panelWidget);
	}
	
	public void HideHeaderPanel() {
		FadeOut(panelWidget);
	}
}
