/*
 * Lays a name out one letter per label along the lower arc of an ellipse. SetPlayerName creates a
 * child label for each character, then positions the labels all at once. If the summed letter
 * width exceeds maxDistance, every letter is scaled by the same factor so the whole name fits.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameOverPlayerNameBehavior : MonoBehaviour
{
    private List<UILabel> letterLabels;

    private float maxDistance = 340;
    private float angleFactor = 0.7f;
    private float lengthFactor = 200;
    private float rotationFactor = 40;
    private float xRadius = 280;
    private float yRadius = 200;

    public void SetPlayerName(string name)
    {
        CreatePlayerName(name);
        PositionPlayerName();
    }

    private void CreatePlayerName(string name)
    {
        letterLabels = new List<UILabel>();

        for (int i = 0; i < name.Length; i++)
        {
            UILabel letterLabel = gameObject.AddChild("Prefabs/InGame/InGameLetterLabel").GetComponent<UILabel>();
            letterLabel.transform.localScale = Vector3.one;
            letterLabel.text = "" + name[i];

            letterLabels.Add(letterLabel);
        }
    }

    private void PositionPlayerName()
    {
        float totalWidth = 0;

        for (int i = 0; i < letterLabels.Count; i++)
        {
            totalWidth += letterLabels[i].width;
        }

        float factor = 1;
        if (totalWidth > maxDistance)
        {
            // For example, letters totalling 680 wide give factor 0.5, so the name spans 340.
            factor = maxDistance / totalWidth;
        }

        float halfWidth = totalWidth / 2 * factor;
        totalWidth = 0;

        for (int i = 0; i < letterLabels.Count; i++)
        {
            UILabel letterLabel = letterLabels[i];

            // Half of each letter's width is added before it is placed and half after, so distance
            // is the offset of that letter's centre from the middle of the name.
            totalWidth += letterLabel.width * factor / 2;
            float distance = totalWidth - halfWidth;

            float percent = distance / lengthFactor * angleFactor;
            //inverse cos/sin curve so that letters are horizontal.
            float xPos = xRadius * Mathf.Cos(percent - Mathf.PI/2);
            // With distance 0, percent is 0, so x = 0 and y = 200 * (−1 + 1) = 0, and the middle
            // letter sits at the arc bottom. For distance 200, percent = 0.7 rad, giving x ≈ 180,
            // y ≈ 47 and a rotation of 0.7 * 40 = 28 degrees.
            float yPos = yRadius * (Mathf.Sin(percent - Mathf.PI/2) + 1);

            letterLabel.transform.localPosition = new Vector3(xPos, yPos);
            letterLabel.transform.localRotation = Quaternion.Euler(0, 0, percent * rotationFactor);
            letterLabel.transform.localScale = Vector3.one * factor;

            totalWidth += letterLabel.width * factor / 2;
        }
    }
}
