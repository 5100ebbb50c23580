// Stand-in for the NGUI UI toolkit: widgets and panels keep their state (colour, alpha, size, depth, text, sprite) and draw nothing.
using UnityEngine;

// Not called by the game by this name: the common base of UIWidget and UIPanel, so a tween finds the alpha on either.
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	UIDrawCall ownDrawCall;

	public Color color { get; set; } = Color.white;
	public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public int depth { get; set; }
	public Vector2 localSize { get { return new Vector2(width, height); } }
	// Always there: the stand-in counts every widget as drawn.
	public UIDrawCall drawCall { get { return ownDrawCall ?? (ownDrawCall = new UIDrawCall()); } }
}

public class UIDrawCall
{
	public Material dynamicMaterial { get; } = new Material { name = "UIDrawCall" };
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	public string text { get; set; } = "";
	public Font trueTypeFont { get; set; }
	public int fontSize { get; set; } = 16;
	public Effect effectStyle { get; set; }
	public Color effectColor { get; set; } = Color.clear;
	public Vector2 effectDistance { get; set; } = new Vector2(1f, 1f);
	public bool applyGradient { get; set; }
	public int spacingX { get; set; }
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount { get; set; } = 1f;
	public bool invert { get; set; }
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D { get; set; }
	public Shader shader { get; set; }
}

public class UITexture : UIBasicSprite { }

public class UIPanel : UIRect
{
	public override float alpha { get; set; } = 1f;
	public int depth { get; set; }
}

public class UIRoot : MonoBehaviour
{
	// Pixel-perfect scaling: the virtual height is the screen's.
	public int activeHeight { get { return Screen.height; } }
}
