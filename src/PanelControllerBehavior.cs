/*
 * Base for UI panels managed by a root object. Subclasses override the appear and disappear hooks
 * and the back-button handler. PushPanel instantiates a prefab under the root's attached object
 * and hands its PanelControllerBehavior to the root with a transition, Left by default.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public abstract class PanelControllerBehavior : MonoBehaviour {
	
	public IRootBehavior RootBehavior { get; set; }
	
	public virtual void panelWillAppear(bool animated) {}
	
	public virtual void panelDidAppear(bool animated) {}
	
	public virtual void panelWillDisappear(bool animated) {}
	
	public virtual void panelDidDisappear(bool animated) {}
	
	/// <summary>
	/// Background touches are blocked unless a subclass overrides this.
	/// </summary>
	public virtual bool ShouldBlockTouchesToBackground() {
		return true;
	}
	
	public virtual void DidPressAndroidBackButton() {}
	
	public GameObject PushPanel(string prefabName) {
		return PushPanel(prefabName, PanelControllerTransitionType.Left);
	}
	
	public GameObject PushPanel(string prefabName, PanelControllerTransitionType transition) {
		GameObject panel = NGUIToolsExtras.AddChild(this.RootBehavior.AttachedObject, prefabName);
		this.RootBehavior.PushPanelController(panel.GetComponent<PanelControllerBehavior>(), transition);
		return panel;
	}

	public void PlayButtonPressSound() {
		MasterAudio.PlaySound("confirmation");
	}

}
