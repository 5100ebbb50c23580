using CymeMex;
using UnityEngine;

[SelectionBase]
public class PlayerBannerBehavior : MonoBehaviour
{
	public int totalPlayers;
	public int playerIndex;
	
	/// <summary>
	/// Adds the banner prefab for the given color as a child of this object, keeping the prefab's
	/// local transform.
	/// </summary>
	public void SetColor(CymeMex.Models.v1.PlayerColor color)
	{
		GameObject bannerObj = Instantiate(Resources.Load<GameObject>("Banners/Banner_" + color.ToString()));
		bannerObj.transform.SetParent(transform, false);
	}
}
