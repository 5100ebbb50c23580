/*
 * Shows a damage total as a number and a grid of dots, one dot per point. SetUp picks a dot size
 * tier from the total, reuses or instantiates pooled dots and hides the surplus. SetAssigned then
 * turns the first dots white to mark damage already assigned. Awake must run before SetUp, since
 * it creates the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public struct InGameDamageDotDimensions
{
    /// <summary>
    /// Cell spacing of the grid; the border and inner sizes are the square sprite sizes of each
    /// dot.
    /// </summary>
    public int gridSize;
    public int borderSize;
    public int innerDotSize;

    public InGameDamageDotDimensions(int gSize, int bSize, int dSize)
    {
        this.gridSize = gSize;
        this.borderSize = bSize;
        this.innerDotSize = dSize;
    }
}

public class InGameDamageWidgetBehavior : WidgetFadeBehavior
{
    public UILabel numberLabel;
    public UIGrid dotGrid;

    private List<InGameDamageDotBehavior> damageDots;

    private InGameDamageDotDimensions largeDots = new InGameDamageDotDimensions(50, 45, 34);
    private InGameDamageDotDimensions medDots = new InGameDamageDotDimensions(37, 34, 27);
    private InGameDamageDotDimensions smallDots = new InGameDamageDotDimensions(28, 25, 20);

    public void Awake()
    {
        damageDots = new List<InGameDamageDotBehavior>();
    }

    public void SetUp(int totalDamage)
    {
        numberLabel.text = string.Empty + totalDamage;

        InGameDamageDotDimensions dimensions;
        int maxPerLine = 0;

        // Example: 7 damage uses large dots two per line, giving four rows; 15 uses medium dots
        // three per line; 30 uses small dots four per line.
        if (totalDamage <= 10)
        {
            dimensions = largeDots;
            maxPerLine = totalDamage < 5 ? 1 : 2;
        }
        else if (totalDamage <= 21)
        {
            dimensions = medDots;
            maxPerLine = 3;
        }
        else
        {
            dimensions = smallDots;
            maxPerLine = 4;
        }

        dotGrid.cellWidth = dimensions.gridSize;
        dotGrid.cellHeight = dimensions.gridSize;
        dotGrid.maxPerLine = maxPerLine;

        // Runs over the larger of the total and the pool size. With 6 pooled dots and a total of
        // 3, dots 0 to 2 are shown and dots 3 to 5 are hidden.
        for (int i = 0; i < Mathf.Max(totalDamage, damageDots.Count); i++)
        {
            if (i < totalDamage)
            {
                InGameDamageDotBehavior dot = null;
                if (i < damageDots.Count)
                {
                    dot = damageDots[i];
                    dot.gameObject.SetActive(true);
                }
                else
                {
                    dot = dotGrid.AddChildBehaviorWithResourceName<InGameDamageDotBehavior>("Prefabs/InGame/InGameDamageDot");
                    dot.transform.localScale = Vector3.one;
                    damageDots.Add(dot);
                }

                dot.BorderSize = dimensions.borderSize;
                dot.DotSize = dimensions.innerDotSize;
                dot.IsWhite = false;
            }
            else
            {
                (damageDots[i]).gameObject.SetActive(false);
            }
        }

        if (totalDamage > 0)
            dotGrid.Reposition();
    }

    public void SetAssigned(int assignedDamage)
    {
        // Hidden dots are recoloured too, but a later SetUp resets reused dots to red.
        for (int i = 0; i < damageDots.Count; i++)
        {
            if (i < assignedDamage)
            {
                damageDots[i].IsWhite = true;
            }
            else
            {
                damageDots[i].IsWhite = false;
            }
        }
    }

    public static InGameDamageWidgetBehavior Instance
    {
        get { return FindObjectOfType(typeof(InGameDamageWidgetBehavior)) as InGameDamageWidgetBehavior; }
    }
}
