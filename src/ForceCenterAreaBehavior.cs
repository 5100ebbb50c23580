/*
 * Shows the attack and defense totals at the center with icons and a border line, in a layout
 * chosen by ForceCenterAreaType, and fades them in or out. SetUp stores the rotation and type
 * before writing the values, because both UpdateValues and UpdateColor read the type. UpdateColor
 * applies one alpha to the parts that are visible for that type.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using CymeMex.Models.v1;


public class ForceCenterAreaBehavior : MonoBehaviour 
{
	// location, icons for cards
	public SpriteRenderer topAttackIcon;
	public SpriteRenderer topDefenseIcon;
	
	public SpriteRenderer bottomAttackIcon;
	public SpriteRenderer bottomDefenseIcon;
	
	public SpriteRenderer borderLine;
	public TextMesh topForceText;
	public TextMesh bottomForceText;
	
	/// <summary>
	/// Each access searches the scene, and it creates the prefab under GameBehavior only when none
	/// exists.
	/// </summary>
	public static ForceCenterAreaBehavior Instance {
		get {
			var instance = FindObjectOfType<ForceCenterAreaBehavior>();
			if (instance == null) {
				instance = GameBehavior.Instance.AddChildBehaviorWithResourceName<ForceCenterAreaBehavior>("Prefabs/ForceCenterArea");
			}
			return instance;
		}
	}
	
	private float fadeTweenFactor;
	private float fadeTweenDuration = 0.5f;
	private float fadeTweenDirection = 1;
	
	private ForceCenterAreaType centerType;

	public void SetUp(ForceCenterAreaType type, int attackForce, int defenseForce, Quaternion rotation) 
	{
		transform.localRotation = rotation;
		centerType = type;
		
		UpdateValues(attackForce, defenseForce);
	}
	
	public void UpdateValues(int attackForce, int defenseForce)
	{
		// For Defender, the bottom text shows the defense total and the top text the attack total;
		// every other type swaps them. For example, attack 5 and defense 3 put 5 at the bottom for
		// any type other than Defender.
		bottomForceText.text = (centerType != ForceCenterAreaType.Defender) ? "" + attackForce : "" + defenseForce;
		topForceText.text = (centerType != ForceCenterAreaType.Defender) ? "" + defenseForce : "" + attackForce;
	}
	
	public void FadeIn() 
	{
		StopCoroutine("FadeAnimation");
		fadeTweenDirection = 1;
		StartCoroutine("FadeAnimation");
	}
	
	public void FadeOut() 
	{
		StopCoroutine("FadeAnimation");
		fadeTweenDirection = -1;
		StartCoroutine("FadeAnimation");
	}
	
	private IEnumerator FadeAnimation() 
	{
		while ((fadeTweenDirection == 1 && fadeTweenFactor < 1) || 
			(fadeTweenDirection == -1 && fadeTweenFactor > 0))
		{
			// Alpha is eased from the factor before the factor advances, so each frame shows the
			// value of the previous step. The color after the loop applies the final factor.
			var alpha = OrtusMath.QuadEaseOut(fadeTweenFactor);
			Color color = new Color(1, 1, 1, alpha);
			UpdateColor(color);
			
			fadeTweenFactor += fadeTweenDirection * Time.deltaTime / fadeTweenDuration;
			fadeTweenFactor = Mathf.Clamp01(fadeTweenFactor);
			
			yield return null;
		}
		var finalColor = new Color(1, 1, 1, fadeTweenFactor);
		UpdateColor(finalColor);
	}
	
	private void UpdateColor(Color color) 
	{
		// Any type other than AttackerOnly or Defender leaves all colours unchanged.
		if (centerType == ForceCenterAreaType.AttackerOnly) 
		{
			topAttackIcon.color = Color.clear;
			topDefenseIcon.color = Color.clear;
			
			bottomAttackIcon.color = color;
			bottomDefenseIcon.color = Color.clear;
			
			bottomForceText.color = color;
			topForceText.color = Color.clear;
		
			borderLine.color = Color.clear;
		} 
		else if (centerType == ForceCenterAreaType.Defender) 
		{
			topAttackIcon.color = color;
			topDefenseIcon.color = Color.clear;
			
			bottomAttackIcon.color = Color.clear;
			bottomDefenseIcon.color = color;
			
			bottomForceText.color = color;
			topForceText.color = color;
			
			borderLine.color = color;
		}
	}
}
