/*
 * Colours the level's player banners for the given number of players and hides the rest; Instance
 * searches the scene on every access.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;
using CymeMex.Models.v1;

public class BannerControlBehavior : MonoBehaviour {
	public PlayerBannerBehavior[] bannersInLevel;

	public static BannerControlBehavior Instance {
		get {
			return FindObjectOfType<BannerControlBehavior>();
		}
	}

	public void SetBannerColors(List<PlayerColor> colors) {
		for(int i = 0; i < bannersInLevel.Length; i++) {
			// Only banners built for exactly colors.Count players are kept, so their playerIndex
			// must be below that count.
			if(bannersInLevel[i].totalPlayers == colors.Count) {
				int playerIndex = bannersInLevel[i].playerIndex;
				bannersInLevel[i].SetColor(colors[playerIndex]);
			}
			else {
				bannersInLevel[i].gameObject.SetActive(false);
			}
		}
	}
}
