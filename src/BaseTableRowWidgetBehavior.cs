/*
 * Unity base for table rows with empty, overridable selection hooks.
 */
using UnityEngine;

public abstract class BaseTableRowWidgetBehavior : MonoBehaviour {

	protected BaseTableRowWidgetBehavior() {
	}

	public virtual void WasSelected() {
	}

	public virtual void WasUnselected() {
	}

}
