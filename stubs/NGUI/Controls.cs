// Stand-in for the NGUI UI toolkit: buttons, inputs, bars, scroll views, grids and tables; they keep their state and run their callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	internal State state;

	public GameObject tweenTarget { get; set; }
	public Color defaultColor { get; set; } = Color.white;
	public Color hover { get; set; } = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed { get; set; } = new Color(0.72f, 0.72f, 0.72f, 1f);
	public Color disabledColor { get; set; } = Color.grey;
	public float duration { get; set; } = 0.2f;

	// Nothing is drawn: the state is kept and the change is immediate.
	public void SetState(State newState, bool instant) { state = newState; }
	public virtual void UpdateColor(bool instant) { }
}

public class UIButton : UIButtonColor
{
	bool isEnabledState = true;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Sprite normalSprite2D { get; set; }

	public bool isEnabled
	{
		get { return isEnabledState; }
		set { isEnabledState = value; SetState(value ? State.Normal : State.Disabled, false); }
	}

	public override void UpdateColor(bool instant) { SetState(isEnabled ? State.Normal : State.Disabled, instant); }

	// The message NGUI sends when the button is tapped: an enabled button runs onClick.
	public void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	string text = "";
	string placeholderText = "";

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	// Kept for typed characters; setting value does not validate, as in NGUI.
	public OnValidate onValidate;
	public bool isSelected { get; set; }
	public Color activeTextColor { get; set; } = Color.white;
	public Color caretColor { get; set; } = new Color(1f, 1f, 1f, 0.8f);
	public Color selectionColor { get; set; } = new Color(1f, 0.875f, 0.55f, 0.5f);

	// A new value shows in the label (the default text when empty) and runs onChange.
	public string value
	{
		get { return text; }
		set
		{
			value = value ?? "";
			if (text == value) return;
			text = value;
			ShowInLabel();
			EventDelegate.Execute(onChange);
		}
	}

	public string defaultText { get { return placeholderText; } set { placeholderText = value ?? ""; ShowInLabel(); } }

	void ShowInLabel() { if (label != null) label.text = text.Length > 0 ? text : placeholderText; }
}

public class UIEventTrigger : MonoBehaviour { }

public class UIProgressBar : MonoBehaviour
{
	float current = 1f;
	public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

// Nothing scrolls: there is no content to measure.
public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
	public void UpdatePosition() { }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth { get; set; } = 200f;
	public float cellHeight { get; set; } = 200f;
	public int maxPerLine { get; set; }

	public List<Transform> GetChildList() { return NGUITools.ActiveChildren(transform); }

	public Transform GetChild(int index)
	{
		List<Transform> children = GetChildList();
		return index >= 0 && index < children.Count ? children[index] : null;
	}

	// Lays the active children out in rows of maxPerLine (one row when 0), left to right and downward.
	public void Reposition()
	{
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++)
		{
			int column = maxPerLine > 0 ? i % maxPerLine : i, row = maxPerLine > 0 ? i / maxPerLine : 0;
			children[i].localPosition = new Vector3(column * cellWidth, -row * cellHeight, children[i].localPosition.z);
		}
	}
}

public class UITable : MonoBehaviour
{
	public List<Transform> GetChildList() { return NGUITools.ActiveChildren(transform); }

	// Stacks the active children downward, each as tall as its widget.
	public void Reposition()
	{
		float y = 0f;
		foreach (Transform child in GetChildList())
		{
			child.localPosition = new Vector3(0f, y, child.localPosition.z);
			UIWidget widget = (UIWidget)child.gameObject.FindComponent(typeof(UIWidget));
			y -= widget != null ? widget.height : 0f;
		}
	}
}
