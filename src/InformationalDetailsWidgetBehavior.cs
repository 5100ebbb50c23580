/*
 * Fade widget with header and details labels; Start sets fadeTweenFactor to 1.
 */
using UnityEngine;

public class InformationalDetailsWidgetBehavior : WidgetFadeBehavior
{
    public UILabel headerLabel;
    public UILabel detailsLabel;

    public void Start()
    {
        fadeTweenFactor = 1;
    }
}
