/*
 * On start, resets the scroll view and resizes the content's BoxCollider to match the content
 * widget, so that drags anywhere over the content reach the scroll view.
 */
using UnityEngine;

public class ScrollViewHelper : MonoBehaviour {
    public UIScrollView scrollView;
    public UIWidget scrollableContent;

    void Start() {
        scrollView.ResetPosition();
        AdjustBoxcollider();
    }

    private void AdjustBoxcollider() {
        BoxCollider scrollableCollider = scrollableContent.GetComponent<BoxCollider>();
        Vector3 newSize = new Vector3(scrollableContent.localSize.x, scrollableContent.localSize.y, 0);
        scrollableCollider.size = newSize;
        // The centre's y is set to minus half the height, so the box runs from the widget's origin
        // down to its full height. For example, a height of 400 gives a centre y of -200. The
        // centre's x is left unchanged.
        Vector3 newCenter = new Vector3(scrollableCollider.center.x, scrollableContent.localSize.y/-2, 0);
        scrollableCollider.center = newCenter;
    }
}
