/*
 * Drives one level marker on the campaign map. SetUp gives the sprites, label and collider the
 * look of a locked, unlocked or current level. AnimateLevelUnlock plays a two-stage reveal that
 * ends in the current look, and TearDown stops the looping coroutines. Coroutines are started by
 * name so that TearDown can stop them by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignLevelWidgetBehavior : MonoBehaviour {

    public UISprite shieldSprite;
    public UISprite pointSprite;
    public UILabel levelLabel;
    public UI2DSprite pathSprite;
    public UI2DSprite goldSprite;
    public UI2DSprite silverSprite;

    /// <summary>
    /// Locked disables the collider so the marker cannot be tapped; pathSprite is optional and is
    /// skipped when unassigned.
    /// </summary>
    public void SetUp(CampaignLevelState state)
    {
      	if(state == CampaignLevelState.Unlocked){
  		  this.GetComponent<Collider>().enabled = true;
          this.levelLabel.alpha = 1;
          this.pointSprite.alpha = 1;
          this.shieldSprite.alpha = 0;
          this.goldSprite.alpha = 0;
          this.silverSprite.alpha = 1;
          if(this.pathSprite != null){ this.pathSprite.alpha = 1; }
      	}else if(state == CampaignLevelState.Current){
          this.GetComponent<Collider>().enabled = true;
		  this.levelLabel.alpha = 1;
		  this.pointSprite.alpha = 0;
		  this.shieldSprite.alpha = 1;
          this.goldSprite.alpha = 1;
          this.silverSprite.alpha = 0;
		  if(this.pathSprite != null){ this.pathSprite.alpha = 1; }
          this.StartCoroutine("ShieldBounce");
      	}else if(state == CampaignLevelState.Locked){
          this.GetComponent<Collider>().enabled = false;
          this.levelLabel.alpha = 0;
          this.pointSprite.alpha = 0;
          this.shieldSprite.alpha = 0;
          this.silverSprite.alpha = 0;
          this.goldSprite.alpha = 0;
		  if(this.pathSprite != null){ this.pathSprite.alpha = 0; }
      	}
    }

    public void TearDown()
    {
        this.StopCoroutine("ShieldBounce");
        this.StopCoroutine("StateAnimation");
    }

    /// <summary>
    /// Hides the current-level pieces at once, and StateAnimation then fades them back in; the
    /// shield starts bouncing right away.
    /// </summary>
    public void AnimateLevelUnlock()
    {
        this.pointSprite.alpha = 0;
        this.shieldSprite.alpha = 0;
        if(this.pathSprite != null){ this.pathSprite.alpha = 0; }
        this.StartCoroutine("ShieldBounce");
        this.StartCoroutine("StateAnimation");
    }

    //#############################
    // Private        
    //#############################

    private IEnumerator StateAnimation()
	{
        float factor = 0f;
        float duration = 1f;

        while (factor < 1f)
		{
			// Each frame adds the fraction of the one-second duration that has passed; at 60
			// frames per second that is about 0.017, so each phase takes roughly 60 frames.
			factor += Mathf.Clamp01(Time.deltaTime / duration);
			if(this.pathSprite != null){ this.pathSprite.alpha = OrtusMath.QuadEaseOut(factor); }
			yield return null;
		}

        // The collider comes on only after the path has faded in, so the level cannot be tapped
        // during the first phase.
        this.GetComponent<Collider>().enabled = true;
        factor = 0f;
        
		while (factor < 1f)
		{
			factor += Mathf.Clamp01(Time.deltaTime / duration);
			this.shieldSprite.alpha = OrtusMath.QuadEaseOut(factor);
            this.goldSprite.alpha = OrtusMath.QuadEaseOut(factor);
			this.levelLabel.alpha = OrtusMath.QuadEaseOut(factor);
            yield return null;
		}
	}

  	private IEnumerator ShieldBounce()
    {
        float factor = 0f;
        float duration = 2f;
        this.shieldSprite.transform.localScale = Vector3.one;

        while (true)
        {
            // Scale swings between 0.94 and 1.06 around 1; with duration 2 the sine completes one
            // cycle every two seconds, and factor 0.25 gives the peak of 1.06.
            this.shieldSprite.transform.localScale = Vector3.one * (1f + 0.06f * Mathf.Sin(2f*Mathf.PI*factor));
            factor += Time.deltaTime / duration;
            yield return null;
        }
    }
}
