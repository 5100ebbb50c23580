/*
 * Each frame, Update polls the left mouse button and swaps the cursor to the pressed or released
 * texture, both placed with the same hotspot.
 */
using UnityEngine;

/// <summary>
/// Switches the mouse cursor image on press and release.
/// </summary>
public class CursorBehavior : MonoBehaviour
{
  public Texture2D macCursorUp;
  public Texture2D macCursorDown;
  public Texture2D windowsCursorUp;
  public Texture2D windowsCursorDown;
  /// <summary>
  /// Pixel offset from the texture's top-left corner that marks the click point.
  /// </summary>
  Vector2 windowsHotspot = new Vector2(4, 2);

  protected void Start()
  {

  }

  protected void Update()
  {
    // If press and release land in one frame, only the pressed image is set.
    if (Input.GetMouseButtonDown(0))
    {
      SetCursorDown();
    }
    else if (Input.GetMouseButtonUp(0))
    {
      SetCursorUp();
    }
  }

  public void SetCursorUp()
  {
    Cursor.SetCursor( windowsCursorUp, windowsHotspot, UnityEngine.CursorMode.Auto );
  }

  public void SetCursorDown()
  {
    Cursor.SetCursor( windowsCursorDown, windowsHotspot, UnityEngine.CursorMode.Auto );
  }
}
