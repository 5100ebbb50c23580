/*
 * Shows a chat option's text in a label, clipped to fit.
 */
using UnityEngine;

public class InGameChatPanelLabelBehavior : MonoBehaviour
{
    public UILabel textLabel;

    private string text;
    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            UpdateLabel(value);
        }
    }

    private void UpdateLabel(string text)
    {
        // Clip messages longer than 27 characters
        string clippedText = text;
        // Longer texts keep 25 characters plus an ellipsis, or 24 when character 24 is a space.
        // For example, a 30-character text becomes 28 characters. The text must be non-null.
        if (clippedText.Length > 27)
        {
            if (clippedText[24] != ' ')
            {
                clippedText = clippedText.Substring(0, 25) + "...";
            }
            else
            {
                clippedText = clippedText.Substring(0, 24) + "...";
            }
        }

        textLabel.text = clippedText;
    }
}
