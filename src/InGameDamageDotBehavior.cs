/*
 * One damage dot made of two sprites. BorderSize and DotSize set square pixel sizes, and IsWhite
 * swaps the inner sprite between white and red; the properties are write-only.
 */
using UnityEngine;

public class InGameDamageDotBehavior: MonoBehaviour
{
    public UISprite borderSprite;
    public UISprite dotSprite;

    public int BorderSize
    {
        set
        {
            borderSprite.width = value;
            borderSprite.height = value;
        }
    }

    public int DotSize
    {
        set
        {
            dotSprite.width = value;
            dotSprite.height = value;
        }
    }

    public bool IsWhite
    {
        set
        {
            dotSprite.spriteName = value ? "damage_circle_inner_white" : "damage_circle_inner_red";
        }
    }
}
