/*
 * Shared constants: DrawOrder ranks display layers from ShownToCamera (120) down to
 * BelowEverything (-1000), and SceneNames builds a new list of the five match scenes on each call.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;

public class GameConstants {

	public enum DrawOrder : int {
		ShownToCamera = 120,
		DisplayedHand = 90,
		Transitioning = 75,
		CenterArea = 50,
		Default = 0,
		UndisplayedPlayerHand = -100,
		UndisplayedArmyHand = -200,
		PlayerDeck = -300,
		PlayerDiscard = -400,
		TowerRow = -500,
		KingMercRow = -600,
		FiefRow = -700,
		BelowEverything = -1000
	}

	public static List<MatchSceneName> SceneNames() {
		return new List<MatchSceneName>() { MatchSceneName.Cathedral, MatchSceneName.GreatHall, MatchSceneName.Pub, MatchSceneName.WarRoom, MatchSceneName.WarTent };
	}

}
