/*
 * Maps an AI difficulty value to a sprite name and to a label caption through two extension
 * methods, and lets a button component show a chosen difficulty and step to the next one. The
 * button writes its label first and its unbordered sprite second, and records the mode last. Both
 * mappings throw for the same values, so an unmapped value changes nothing.
 */
using System;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using UnityEngine;

public static class AIDifficultyExtensions
{
    /// <summary>
    /// Bordered picks the play_online_offline_difficulty_* sprites and unbordered picks the
    /// lobby_icon_* ones. For example, Medium with bordered false sets lobby_icon_medium. Any value
    /// other than Low, Medium or High throws before the sprite is touched.
    /// </summary>
    public static void SetSpriteForDifficultyMode(this UISprite sprite, AIDifficultyMode mode, bool bordered)
    {
        string text = string.Empty;
        switch (mode)
        {
            case AIDifficultyMode.Low:
                if (bordered)
                {
                    text = "play_online_offline_difficulty_easy";
                }
                else
                {
                    text = "lobby_icon_easy";
                }

                break;
            case AIDifficultyMode.Medium:
                if (bordered)
                {
                    text = "play_online_offline_difficulty_medium";
                }
                else
                {
                    text = "lobby_icon_medium";
                }

                break;
            case AIDifficultyMode.High:
                if (bordered)
                {
                    text = "play_online_offline_difficulty_hard";
                }
                else
                {
                    text = "lobby_icon_hard";
                }

                break;
            default:
                throw new Exception("difficulty unset in ai difficulty button behavior");
        }

        sprite.spriteName = text;
    }

    /// <summary>
    /// Low, Medium and High become Easy, Medium and Hard. Any other value throws before the label
    /// text changes.
    /// </summary>
    public static void SetStringForDifficultyMode(this UILabel label, AIDifficultyMode mode)
    {
        string text = string.Empty;
        switch (mode)
        {
            case AIDifficultyMode.Low:
                text = "Easy";
                break;
            case AIDifficultyMode.Medium:
                text = "Medium";
                break;
            case AIDifficultyMode.High:
                text = "Hard";
                break;
            default:
                throw new Exception("difficulty unset in ai difficulty button behavior");
        }

        label.text = text;
    }
}

public class AIDifficultyButtonBehavior : MonoBehaviour
{
    public UISprite difficultySprite;

    public UILabel difficultyLabel;

    public AIDifficultyMode difficultyMode { get; internal set; }

    public void SetDifficultyMode(AIDifficultyMode mode)
    {
        difficultyLabel.SetStringForDifficultyMode(mode);
        difficultySprite.SetSpriteForDifficultyMode(mode, false);
        difficultyMode = mode;
    }

    /// <summary>
    /// Steps on from the mode stored last through NextDifficultyMode. Before the first set, it
    /// starts from the property's default value.
    /// </summary>
    public void SetNextDifficultyMode()
    {
        SetDifficultyMode(difficultyMode.NextDifficultyMode());
    }
}
