/*
 * Shows a player's name as a row of separately instantiated letter meshes bent along an arc, with
 * an optional AI-difficulty icon beside it, and fades the whole label in and out. SetUp must run
 * first: it builds the invisible letters and records their offsets, which Reposition later turns
 * into arc placements. FadeIn places the word when it is fully hidden, then starts the shared
 * AnimateLetters tween and a timer that calls FadeOut after the given duration; FadeOut runs the
 * same tween in reverse. Letters become clickable only at the end of a fade-in, and a click on any
 * of them comes back here and goes on to the match controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using CymeMex.Models.v1;

public class PlayerNameBehavior : MonoBehaviour
{
    private float width = 1.5f;
	private Vector3 startingPosition = new Vector3(0.0f, -0.5f, -4f);
    private float fadeOutDelay = 8.0f;
    private float tweenDuration = 0.8f;
	/// <summary>
	/// Progress of the fade, from 0 (hidden) to 1 (shown); it is kept between calls so a reversed
	/// tween resumes from where the previous one stopped.
	/// </summary>
	private float tweenFactor;
    /// <summary>
    /// Set to +1 while fading in and -1 while fading out; AnimateLetters reads it every frame.
    /// </summary>
    private int tweenDirection;

	private List<TextMesh> letters;
	/// <summary>
	/// Offset of each letter's start from the start of the word, kept in the same order as letters.
	/// </summary>
	private List<float> letterPositions;
	private SpriteRenderer difficultyIcon;
	private float wordWidth;

	private Color baseColor;
	private Vector3 basePosition;

	private IPlayer playerModel;

    public void SetUp(IPlayer player)
    {
		// Setup the player information
		playerModel = player;
		AIDifficultyMode difficulty = MatchControllerBehavior.Instance.GetAIDifficultyForPlayer(player);
		string playerName = player.Name;

		baseColor = OrtusColors.InGameTextColorWithDeckColor(player.DeckColor);

		wordWidth = 0f;
		letters = new List<TextMesh>();
		letterPositions = new List<float>();

        // Instantiate the word
        Color clearColor = baseColor;
        // Letters and icon start fully transparent, so nothing shows before the first FadeIn.
        clearColor.a = 0f;

		for (int i = 0; i < playerName.Length; ++i)
        {
            // Instantiate new game object with the appropriate mesh and texture
            GameObject newLetter = Instantiate(Resources.Load("Prefabs/InGameLabel"), Vector3.zero, Quaternion.identity) as GameObject;
			newLetter.GetComponent<PlayerSingleLabelBehavior>().Delegate = this;
            // Colliders stay off until a fade-in finishes, so a hidden label cannot be clicked.
            newLetter.GetComponent<Collider>().enabled = false;
            TextMesh letterMesh = newLetter.GetComponent<TextMesh>();

            // Set parent
            letterMesh.transform.parent = transform;

            // Configure letter/numbers
			letterMesh.text = string.Empty + playerName[i];
            letterMesh.color = clearColor;
            
            // Calculate the spacing of word from the size of mesh
			letterPositions.Add(wordWidth);
			// Each letter advances the word by its rendered width times 1.5; for example, three
			// letters 0.4 wide give positions 0, 0.6 and 1.2 and a wordWidth of 1.8.
			wordWidth += letterMesh.GetComponent<Renderer>().bounds.size.x * width;

            // Save ivar
			letters.Add(letterMesh);
        }

        if (difficulty != AIDifficultyMode.Unselected)
        {
            // Create Sprite object for difficulty icon
            GameObject levelIconObject = Instantiate(Resources.Load("Prefabs/InGameDifficultyIcon"), Vector3.zero, Quaternion.identity) as GameObject;
			levelIconObject.GetComponent<PlayerSingleLabelBehavior>().Delegate = this;

            SpriteRenderer levelIconRenderer = levelIconObject.GetComponent<SpriteRenderer>();
            levelIconRenderer.transform.parent = transform;
            levelIconRenderer.GetComponent<Collider>().enabled = false;
            levelIconRenderer.color = clearColor;

            if (difficulty == AIDifficultyMode.Low)
            {
                levelIconRenderer.sprite = Resources.Load<Sprite>("2DAssets/ingame_icon_easy");
            }
            else if (difficulty == AIDifficultyMode.Medium)
            {
                levelIconRenderer.sprite =  Resources.Load<Sprite>("2DAssets/ingame_icon_medium");
            }
            else if (difficulty == AIDifficultyMode.High)
            {
                levelIconRenderer.sprite = Resources.Load<Sprite>("2DAssets/ingame_icon_hard");
            }
            
            // Save ivar
            difficultyIcon = levelIconRenderer;
        }


        // Zero marks the label as hidden, which makes the next FadeIn call Reposition.
        tweenFactor = 0f;
    }

    private void Reposition(bool faceAway)
    {
		// The word sits half a unit behind startingPosition; AnimateLetters slides the label
		// towards this basePosition.
		basePosition = startingPosition + Vector3.back * 0.5f;
        transform.localPosition = basePosition;

        // Calculate where the center of the text should be placed
		float centerOffset = wordWidth / 2f;

        // Position each letter evenly starting at center
        for (int i = 0; i < letters.Count; ++i)
        {
			// OrtusTransform of arc placement
			OrtusTransform arcTransform = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, (faceAway) ? letterPositions[i] - centerOffset : centerOffset - letterPositions[i]);

            // Reposition
			letters[i].transform.localPosition = arcTransform.Position;
			// Arc lengths are measured from the word's centre: with the example above, faceAway
			// gives -0.9, -0.3 and 0.3. Otherwise the signs flip and each letter is spun 180
			// degrees about its forward axis below.
			letters[i].transform.localRotation = arcTransform.Rotation;
			letters[i].transform.Rotate(Vector3.right, 90.0f);
            if (!faceAway)
                letters[i].transform.Rotate(Vector3.forward, 180.0f);
			letters[i].transform.localScale = Vector3.one * 0.25f;
        }

        // Place difficulty icon
        if (difficultyIcon != null)
        {
			// The icon sits 1.5 arc units beyond the negative end of the word.
			OrtusTransform arcTransform = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(transform, -wordWidth / 2 - 1.5f);
            difficultyIcon.transform.localPosition = arcTransform.Position + Vector3.back * 0.5f;
            difficultyIcon.transform.localRotation = arcTransform.Rotation;
            difficultyIcon.transform.Rotate(Vector3.right, 90f);
            difficultyIcon.transform.Rotate(Vector3.forward, 180f);
        }
    }

    public void DidClickPlayerLabel()
    {
        MatchControllerBehavior.Instance.DidPressPlayerProfileMenu(playerModel);
    }

    public void FadeIn(bool playerNameWithPerspective, float duration)
    {
        // Set values for delayed fade out
        fadeOutDelay = duration;

        // First time setup position
        if (tweenFactor == 0f) 
        {
			// Placement happens only when tweenFactor is 0, so a FadeIn during a running fade
			// keeps the current facing.
			Reposition(playerNameWithPerspective);
        }

        // Animate fade in tweens
        tweenDirection = 1;
        // Restarting both coroutines replaces any running tween and timer, so repeated FadeIn
        // calls extend the visible time instead of stacking.
        StopCoroutine("AnimateLetters");
        StopCoroutine("DelayedFadeOut");
        StartCoroutine("AnimateLetters");
        StartCoroutine("DelayedFadeOut");
    }

    public void FadeOut() 
    {
        // Animate fade out tweens
        tweenDirection = -1;
        // The pending DelayedFadeOut is stopped as well; otherwise it would call FadeOut again
        // later.
        StopCoroutine("AnimateLetters");
        StopCoroutine("DelayedFadeOut");
        StartCoroutine("AnimateLetters");
    }


    private IEnumerator AnimateLetters() 
    {
        // Loops until tweenFactor reaches the end that matches the direction; if it is already
        // there, only the colliders are updated.
        while ((tweenFactor < 1f && tweenDirection > 0) || (tweenFactor > 0f && tweenDirection < 0) )
        {
            Color c = baseColor;
            // Squaring before SmoothStep keeps the alpha low early on: at a tweenFactor of 0.5 the
            // alpha is SmoothStep of 0.25, about 0.16.
            c.a = Mathf.SmoothStep(0.0f, 1.0f, tweenFactor * tweenFactor);

            // Animate letter and number fade
			for (int i = 0; i < letters.Count; ++i)
            {
				letters[i].color = c;
            }

            // Animate difficulty icon fade
            if (difficultyIcon != null)
            {
                difficultyIcon.color = c;
            }

            // Slide onto terrain from center
			transform.localPosition = Vector3.Lerp(basePosition + Vector3.forward * 3f, basePosition, Mathf.SmoothStep(0.0f, 1.0f, tweenFactor));

            // Update tween factor
            tweenFactor += tweenDirection * Time.deltaTime / tweenDuration;

            yield return 0;
        }

        // The last step may overshoot past 0 or 1; clamping lets the next tween start exactly at
        // the end.
        tweenFactor = Mathf.Clamp01(tweenFactor);

		for (int i = 0; i < letters.Count; ++i)
        {
			letters[i].GetComponent<Collider>().enabled = tweenDirection > 0;
        }

        // Toggle difficulty icon collider
        if (difficultyIcon != null)
        {
            difficultyIcon.GetComponent<Collider>().enabled = tweenDirection > 0;
        }
    }

    private IEnumerator DelayedFadeOut() 
    {
        // fadeOutDelay holds the duration passed to the latest FadeIn.
        yield return new WaitForSeconds(fadeOutDelay);
        FadeOut();
    }
    
}
