using UnityEngine;

/// <summary>
/// Holds the labels of the change log detail UI.
/// </summary>
public class ChangeLogDetailsWidgetBehavior : MonoBehaviour
{
  /// <summary>
  /// The general header label.
  /// </summary>
  public UILabel headerLabel;

  /// <summary>
  /// The update details label.
  /// </summary>
  public UILabel detailsLabel;
}
