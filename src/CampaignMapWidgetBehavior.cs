/*
 * Lays out every level marker from the player's current level. When asked to, it delays and plays
 * the unlock animation for that level and ignores taps while it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignMapWidgetBehavior : MonoBehaviour {

    public List<CampaignLevelWidgetBehavior> campaignLevels;

    private bool IsAnimating { get; set; }

    /// <summary>
    /// With five levels and currentLevel 2, levels 0 and 1 become Unlocked, 2 Current, and 3 and 4
    /// Locked; when animating, level 2 starts Locked and ShowProgress reveals it. A currentLevel at
    /// or past the count leaves no level current and starts no animation.
    /// </summary>
    public void SetUpContent(int currentLevel, bool shouldAnimate)
    {
      for(int i=0; i<this.campaignLevels.Count; i++)
      {
        if(i<currentLevel){
          this.campaignLevels[i].SetUp(CampaignLevelState.Unlocked);
        }else if(i==currentLevel && (!shouldAnimate)){
          this.campaignLevels[i].SetUp(CampaignLevelState.Current);
        }else{
          this.campaignLevels[i].SetUp(CampaignLevelState.Locked);
        }
      }

      if(shouldAnimate && currentLevel < this.campaignLevels.Count)
      {
        this.IsAnimating = true;
        this.StartCoroutine("ShowProgress", currentLevel);
      }
    }

    public void TearDownLevels()
    {
      foreach(CampaignLevelWidgetBehavior levelWidget in this.campaignLevels){
        levelWidget.TearDown();
      }
    }

    public void DidTapLevelButton(GameObject levelWidget)
    {
      // Taps are dropped until ShowProgress finishes, about 2.5 seconds after setup.
      if(IsAnimating){ return; }

      CampaignPanelBehavior.Instance.DidTapLevelButton(this.campaignLevels.IndexOf(levelWidget.GetComponent<CampaignLevelWidgetBehavior>()));
    }

    private IEnumerator ShowProgress(int currentLevel)
    {
      yield return new WaitForSeconds(1.5f);

      this.campaignLevels[currentLevel].AnimateLevelUnlock();

      yield return new WaitForSeconds(1f);
      this.IsAnimating = false;
    }

    
}
