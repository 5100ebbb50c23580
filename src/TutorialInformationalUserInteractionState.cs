/*
 * Runs a tutorial step in which the player must long-press one card to open its information panel.
 * The constructor takes that card from the first mandatory action, which must be a
 * TutorialInformationalAction. It stores the card's position, rotation and draw order so the card
 * can be put back later. SetUp focuses the tutorial UI on the card. A long press on it opens the
 * panel, and HideTutorialPanel animates the panel away and the card back before committing the
 * mandatory action.
 */
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using UnityEngine;

public class TutorialInformationalUserInteractionState : BaseUserInteractionState
{
    public TutorialInformationalUserInteractionState(UserInteractionBehaviour context) : base(context)
    {
        TutorialInformationalAction informationalAction = MandatoryActions()[0] as TutorialInformationalAction;
        targetCard = informationalAction.targetCard;
        targetCardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(informationalAction.targetCard) as CardBehavior;

        originalPosition = targetCardBehavior.transform.position;
        originalRotation = targetCardBehavior.transform.rotation;
        // The stored position, rotation and draw order are passed to MoveCardToOrigin when the
        // panel closes.
        originalDepth = targetCardBehavior.GetDrawOrder();
    }

    public override string TutorialText
    {
        get
        {
            return "Informational State";
        }
    }

    public override void SetUp()
    {
        object guidedTutorialComponent = targetCardBehavior;
        string actionInstructions = TutorialStringValues.ParseTutorialText("[click] and Hold the [h]{0} Card[/h] to [h]Learn More[/h]", this.targetCard.Type);

        TutorialUIBehavior.Instance.SetActionInstructionsPosition(TutorialSubPanelPosition.Top);

        TutorialUIBehavior.Instance.SetFocusObject(guidedTutorialComponent,true);
        
        TutorialUIBehavior.Instance.SetActionInstructions(actionInstructions);

        TutorialUIBehavior.Instance.ShowActionInstructions();
    }

    public override void TearDown()
    {
    }

    public override void DidLongPressCardBehavior(ICardBehavior cardBehavior)
    {
        // Long presses on any card other than the target are ignored.
        if (cardBehavior.Equals(targetCardBehavior))
        {
            ShowTutorialPanel();
            TutorialUIBehavior.Instance.FadeOut();
        }
    }

    public override void DidLongPressDeckBehavior(IDeckBehavior deckBehavior)
    {
        // Overridden to do nothing, so long-pressing a deck cannot open another panel during this
        // step.
        return;
    }

    public void ShowTutorialPanel()
    {
        InformationalPanelBehavior.Instance.SetUp(targetCard.Type, PlayerColor.Blue);
        
        if (targetCardBehavior != null)
        {
            // Over 0.8 seconds the card is moved toward the camera, and the delegate fades the
            // panel in.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.8f,
                delegate
                {
                    InformationalPanelBehavior.Instance.FadeIn();
                }, new AnimationAction(0f, 1f, (duration) => InformationalPanelBehavior.Instance.MoveCardToCamera(targetCardBehavior)));
        }
        else
        {
            InformationalPanelBehavior.Instance.FadeIn();
        }
    }

    public void HideTutorialPanel()
    {
        // Guards against repeated calls queuing a second sequence and committing twice. The flag
        // is never cleared here, so the panel closes at most once per state.
        if (this.isRenderingAction)
        {
            return;
        }

        this.isRenderingAction = true;

        List<AnimationAction> animationActions = new List<AnimationAction>();
        float timeBeforeTransition = 0;

        // The sequence length depends on the path. It is 1.8 seconds when the panel flips to the
        // card type first, with the flip from 0 to 0.28, the fade from 0.28 and the card's return
        // from 0.56. Otherwise it is 0.5 seconds for a fade alone, or 1.3 seconds when the card
        // must also be moved back.
        if (targetCardBehavior != null && InformationalPanelBehavior.Instance.ShouldFlipToCardType(this.targetCard.Type))
        {
            timeBeforeTransition = 1.8f;
            animationActions.Add(new AnimationAction(0, 0.28f, duration => InformationalPanelBehavior.Instance.FlipToCardType(this.targetCard.Type, duration)));
            animationActions.Add(new AnimationAction(0.28f, 1f, delegate(float duration)
            {
                InformationalPanelBehavior.Instance.FadeOut();
            }));
            animationActions.Add(new AnimationAction(0.56f, 1, duration => InformationalPanelBehavior.Instance.MoveCardToOrigin(originalPosition, originalRotation, originalDepth, targetCardBehavior)));
        }
        // Otherwise, we just need to fade out the informational panel right away and start our animations
        else
        {
            timeBeforeTransition = 0.5f;
            animationActions.Add(new AnimationAction(0, 1f, delegate(float duration)
            {
                InformationalPanelBehavior.Instance.FadeOut();
            }));
            //Add moving behavior if we're in game
            if (targetCardBehavior != null)
            {
                timeBeforeTransition = 1.3f;
                animationActions.Add(new AnimationAction(0.4f, 1f, duration => InformationalPanelBehavior.Instance.MoveCardToOrigin(originalPosition, originalRotation, originalDepth, targetCardBehavior)));
            }
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(timeBeforeTransition,
            delegate
            {
                // The tutorial step advances only through this delegate, once the closing sequence
                // has been queued.
                this.CommitAction(MandatoryActions()[0]);
            }, animationActions.ToArray());
    }

    private bool isRenderingAction;
    private ICard targetCard;
    private CardBehavior targetCardBehavior;
    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private int originalDepth;
}
