/*
 * Decides whether an AI-controlled player posts a chat line when a game action happens, and which
 * line. TweetAboutAction seeds a random generator from the action's GUID and rolls whether to
 * speak at all. It then gathers candidate lines from a dispatcher that sends the action, and its
 * side-effect action, to one overload per action type. Each overload checks game state and adds
 * ChatMessageModel candidates only for players that IsPlayerAI accepts. PickAndSendTweet then
 * shows one candidate through the chat notification panel singleton. The player match entries
 * given to TweetAboutAction go into a field that IsPlayerAI reads, so they must be stored before
 * any candidates are gathered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CymeMex.Models;
using CymeMex.Models.DTO;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class AITweetIntentBehavior :MonoBehaviour {

	/// <summary>
	/// Holds the entries from the latest TweetAboutAction call, or null. When null, IsPlayerAI
	/// falls back to each player's own IsAIPlayer flag. Each call overwrites it, so entries from an
	/// earlier call never leak into a later one.
	/// </summary>
	private List<PlayerMatchEntry> playerMatchEntries;


	/// <summary>
	/// Entry point for one action. The same GUID always gives the same seed, so repeating an action
	/// with an unchanged candidate list repeats both the speak roll and the chosen line.
	/// </summary>
	public void TweetAboutAction (IOrtusAction action, List<PlayerMatchEntry> pmes=null)
	{
		// Must be set before GetTweetsForAction runs, because every IsPlayerAI check in the
		// overloads reads this field.
		playerMatchEntries = pmes;

		//we can also base some things on the iActions being performed
		System.Random random = GetRandomFromGUID (action.GUID);
		// Next(0,11) yields 0 to 10, and four of those eleven values pass, so roughly 4 in 11
		// actions produce a line.
		if (random.Next(0,11) <= 3) {
			List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

			possibleMessages.AddRange(GetTweetsForAction(action));
			// Only one level of side effect is examined; a side effect's own side effect adds
			// nothing.
			if (action.SideEffectAction != null)
			{
				possibleMessages.AddRange(GetTweetsForAction (action.SideEffectAction));
			}


			// PickAndSendTweet needs at least one message, since Next(0,0) would give index 0 into
			// an empty list.
			if (possibleMessages.Count > 0)
			{
				PickAndSendTweet (possibleMessages, random);
			}
		}




	}

	/// <summary>
	/// Routes the action by its runtime type to the matching typed overload; the first type test
	/// that matches wins. Types not listed fall through and yield an empty list, so they never
	/// produce a line.
	/// </summary>
	private List<ChatMessageModel> GetTweetsForAction(IOrtusAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel> ();

		if (action is DrawBattleCardAction) {

			possibleMessages = GetTweetsForAction ((DrawBattleCardAction)action);

		} else if (action is ChurchDecidesAction) {

			possibleMessages = GetTweetsForAction ((ChurchDecidesAction)action);

		} else if (action is ResignPoliticsBattleAction) {

			possibleMessages = GetTweetsForAction ((ResignPoliticsBattleAction)action);

		} else if (action is VikingRemoveBeadAction) {

			possibleMessages = GetTweetsForAction ((VikingRemoveBeadAction)action);

		} else if (action is MilitaryDamageAssignmentAction) {

			possibleMessages = GetTweetsForAction ((MilitaryDamageAssignmentAction)action);

		} else if (action is EndTurnAction) {

			possibleMessages = GetTweetsForAction ((EndTurnAction)action);

		} else if (action is BecomeKingAction) {

			possibleMessages = GetTweetsForAction ((BecomeKingAction)action);

		} else if (action is InstallLordAction) {

			possibleMessages = GetTweetsForAction ((InstallLordAction)action);

		} else if (action is AddPropertyAction) {

			possibleMessages = GetTweetsForAction ((AddPropertyAction)action);

		} else if (action is BuildFiefAction) {

			possibleMessages = GetTweetsForAction ((BuildFiefAction)action);

		} else if (action is SendEmissaryAction) {

			possibleMessages = GetTweetsForAction ((SendEmissaryAction)action);

		} else if (action is ReplaceLordAction) {

			possibleMessages = GetTweetsForAction ((ReplaceLordAction)action);

		} else if (action is VikingDrawPlayerTokenAction) {

			possibleMessages = GetTweetsForAction ((VikingDrawPlayerTokenAction)action);
		}

		return possibleMessages;
	}

	//DrawBattleCardAction
	private List<ChatMessageModel> GetTweetsForAction(DrawBattleCardAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		// Viking attacks are skipped entirely. Attacker and target are checked independently, so
		// if both are AI, both sets of lines become candidates.
		if (!action.AttackAction.IsVikingAttack) {
			if (IsPlayerAI(action.AttackAction.Actor)) {
				if (action.DrawnCard.Type == CardType.BattleDefenderWins) {

					possibleMessages.AddRange(CreateChatMessages(action.AttackAction.Actor,
						new string[]{TweetStringValues.DefeatDay, TweetStringValues.IgnobleOuch, TweetStringValues.NoblePlayed}));

				} else if (action.DrawnCard.Type == CardType.BattleAttackWins) {

					possibleMessages.AddRange(CreateChatMessages(action.AttackAction.Actor,
						new string[]{TweetStringValues.NobleHuzzah, TweetStringValues.VictoryWeak, TweetStringValues.VictoryStruggle}));

				}
			}
			if (IsPlayerAI(action.AttackAction.TargetPlayer)) {

				if (action.DrawnCard.Type == CardType.BattleAttackWins) {

					possibleMessages.AddRange(CreateChatMessages(action.AttackAction.TargetPlayer,
						new string[]{TweetStringValues.StruggleKing, TweetStringValues.IgnobleSwordEdge, TweetStringValues.NoblePlayed}));

				} else if (action.DrawnCard.Type == CardType.BattleDefenderWins) {

					possibleMessages.AddRange(CreateChatMessages(action.AttackAction.TargetPlayer,
						new string[]{TweetStringValues.StruggleFallen, TweetStringValues.GreetingsSicilian, TweetStringValues.NobleBalance}));

				}
			}
		}


		return possibleMessages;
	}

	//ChurchDecidesAction
	private List<ChatMessageModel> GetTweetsForAction(ChurchDecidesAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		// The parent action is expected to be an AttackAction; otherwise the as-cast yields null
		// and reading TargetPlayer throws. The target laments only an attacker win, and the
		// attacker laments only a defender win.
		if (IsPlayerAI((action.ParentAction as AttackAction).TargetPlayer))
		{
			if (action.BattleOutcomeCard.Type == CardType.BattleAttackWins)
			{
				possibleMessages.AddRange(CreateChatMessages((action.ParentAction as AttackAction).TargetPlayer, new string[] {TweetStringValues.IgnobleChoices, TweetStringValues.IgnobleOuch, TweetStringValues.DefeatDay}));
			}
		}

		if (IsPlayerAI((action.ParentAction as AttackAction).Actor))
		{
			if (action.BattleOutcomeCard.Type == CardType.BattleDefenderWins)
			{
				possibleMessages.AddRange(CreateChatMessages((action.ParentAction as AttackAction).Actor, new string[] {TweetStringValues.IgnobleChoices, TweetStringValues.IgnobleOuch, TweetStringValues.DefeatDay}));
			}
		}

		// Whoever performed the church decision gets these two lines whatever the battle outcome,
		// on top of any lament added above.
		if (IsPlayerAI (action.Actor))
		{
			possibleMessages.AddRange (
				CreateChatMessages (action.Actor, 
					new string[] { TweetStringValues.EarldomChurch, TweetStringValues.VictoryLesson }));
		}

		return possibleMessages;
	}

	//ResignPoliticsBattleAction
	private List<ChatMessageModel> GetTweetsForAction(ResignPoliticsBattleAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		if (IsPlayerAI(action.Actor))
		{
			// The parent is expected to implement IPoliticsAction. These lines apply only when the
			// resigning actor was the politics target.
			if ((action.ParentAction as IPoliticsAction).TargetPlayer.Equals (action.Actor)) {
				
				if (action.ParentAction is TreacheryAction)
				{
					possibleMessages.AddRange (
						CreateChatMessages (action.Actor, 
							new string[] { TweetStringValues.PoliticsTreachery, TweetStringValues.PoliticsBravery, TweetStringValues.NoblePlayed }));
				}
				else if (action.ParentAction is IntrigueAction)
				{
					possibleMessages.AddRange (
						CreateChatMessages (action.Actor,
							new string[] { TweetStringValues.PoliticsBravery, TweetStringValues.IgnobleOuch, TweetStringValues.PoliticsTheft }));
				}
			}
		}

		// A parent counts as countered when any of its sub-actions is a CounterAction; parents of
		// other types are never treated as countered.
		bool wasCountered = false;
		if (action.ParentAction is TreacheryAction)
		{
			if ((action.ParentAction as TreacheryAction).SubActions.Any (x => x is CounterAction)) {
				wasCountered = true;
			}
		}
		else if (action.ParentAction is IntrigueAction)
		{
			if ((action.ParentAction as IntrigueAction).SubActions.Any (x => x is CounterAction)) {
				wasCountered = true;
			}
		}

		if (wasCountered)
		{
			if (IsPlayerAI (action.Actor))
			{
				possibleMessages.AddRange (CreateChatMessages(action.Actor, new string[] {TweetStringValues.DefeatDay, TweetStringValues.GreetingsMortem}));
			}

			IPlayer otherPlayer = null;

			// The other side is the target when the resigning actor started the politics action,
			// and otherwise the one who started it.
			if (action.ParentAction.Actor.Equals (action.Actor)) {
				otherPlayer = (action.ParentAction as IPoliticsAction).TargetPlayer;
			} else {
				otherPlayer = action.ParentAction.Actor;
			}

			if (otherPlayer != null && IsPlayerAI(otherPlayer))
			{
				possibleMessages.AddRange (CreateChatMessages (otherPlayer, new string[] {
					TweetStringValues.NobleBalance, TweetStringValues.VictoryFateKind}));
			}
		}

		return possibleMessages;
	}

	//VikingRemoveBeadAction
	private List<ChatMessageModel> GetTweetsForAction(VikingRemoveBeadAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		if (action.AllBeadsRemoved) {//only tweet once, based on the last bead removed
			// Every living AI player becomes a candidate speaker, not just the action's actor.
			foreach (IPlayer player in action.Match.LivingPlayers) {
				if (IsPlayerAI (player)) {
					possibleMessages.AddRange (CreateChatMessages (player, 
						new string[] { TweetStringValues.VikingsFickle, TweetStringValues.VikingsOverlords }));
				}
			}
		}

		return possibleMessages;
	}

	//MilitaryDamageAssignmentAction
	private List<ChatMessageModel> GetTweetsForAction(MilitaryDamageAssignmentAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		// Siege lines need the dissolved container to sit at the attacked fief. A killed actor
		// takes precedence over the siege case.
		if (!action.IsAttackerDamageAssignment) {
			if (IsPlayerAI (action.Actor))
			{
				if (action.Manifest.KilledPlayers ().Contains (action.Actor)) {
					possibleMessages.AddRange (CreateChatMessages (action.Actor, 
						new string[] { TweetStringValues.StruggleGame, TweetStringValues.StruggleKing }));
				} else if (action.AttackAction.Type == ActionType.AttackSiege && action.Manifest.DissolvedContainers ().Any (x => x.Location.WrappedLocation.Equals (action.AttackAction.TargetFief))) {
					// Uses the actor's fief count as it stands when this runs: exactly one selects
					// the last-fief lines, and any other count selects the general defeat lines.
					if (action.Actor.Fiefs.Count == 1) {
						possibleMessages.AddRange (CreateChatMessages (action.Actor, 
							new string[] { TweetStringValues.DefeatHouse, TweetStringValues.EarldomOneFief, TweetStringValues.EarldomHoldBack }));
					} else {
						possibleMessages.AddRange (CreateChatMessages (action.Actor, 
							new string[] { TweetStringValues.DefeatHouse, TweetStringValues.DefeatArise, TweetStringValues.DefeatEarl, TweetStringValues.StruggleFallen }));
					}
				}
			}

			// Checked apart from the block above, so a siege that dissolves the target can add
			// lines for both an AI defender and an AI attacker.
			if (IsPlayerAI (action.AttackAction.Actor) && action.AttackAction.Type == ActionType.AttackSiege && action.Manifest.DissolvedContainers ().Any (x => x.Location.WrappedLocation.Equals (action.AttackAction.TargetFief))) {
				possibleMessages.AddRange (CreateChatMessages (action.AttackAction.Actor, 
					new string[] { TweetStringValues.VictoryWeak, TweetStringValues.StruggleKing, TweetStringValues.EarldomFewer }));
			}
		} else if (action.AttackAction.IsVikingAttack && action.AttackAction.AttackForce.CardOriginPairs.Count == action.DamageAssignment.AssignmentPairs.Count) {
			foreach (IPlayer player in action.Match.LivingPlayers) {
				if (IsPlayerAI (player)) {
					possibleMessages.AddRange (CreateChatMessages (player, 
						new string[] { TweetStringValues.VikingsDanes }));
				}
			}
		}

		return possibleMessages;
	}

	//EndTurnAction
	private List<ChatMessageModel> GetTweetsForAction(EndTurnAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		if (IsPlayerAI (action.Actor))
		{
			// The KillPlayersAction side effect is not in the dispatcher, so these are the only
			// lines it can bring.
			if (action.SideEffectAction != null && action.SideEffectAction is KillPlayersAction) {
				possibleMessages.AddRange (CreateChatMessages (action.Actor, 
					new string[] { TweetStringValues.StruggleGame, TweetStringValues.DefeatHouse }));
			}
		}

		return possibleMessages;
	}

	//BecomeKingAction
	private List<ChatMessageModel> GetTweetsForAction(BecomeKingAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		// An AI king speaks alone; the other AI players comment only when the new king is not AI.
		if (IsPlayerAI (action.Actor)) {
			possibleMessages.AddRange (CreateChatMessages (action.Actor, 
				new string[] { TweetStringValues.StruggleKing, TweetStringValues.VictoryStruggle }));
		} else {
			foreach (IPlayer player in action.Match.LivingPlayers) {
				if (IsPlayerAI (player))
				{
					possibleMessages.AddRange (CreateChatMessages (player, 
						new string[] { TweetStringValues.StruggleKing, TweetStringValues.IgnobleChoices, TweetStringValues.GreetingsSalutem }));
				}
			}
		}

		return possibleMessages;
	}

	//InstallLordAction
	private List<ChatMessageModel> GetTweetsForAction(InstallLordAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		// Fires when a Monk lord is placed on a fief that already has a Cathedral;
		// AddPropertyAction covers the reverse order.
		if (action.TriggerCard.Type == CardType.Monk && action.TargetFief.Properties.Any(x => x.Type == CardType.Cathedral))
		{
			if (IsPlayerAI(action.Actor)) {
				possibleMessages.AddRange (CreateChatMessages (action.Actor, 
					new string[] { TweetStringValues.VictoryFateKind, TweetStringValues.GreetingsSicilian }));
			} else {
				foreach (IPlayer player in action.Match.LivingPlayers) {
					if (IsPlayerAI(player)) {
						possibleMessages.AddRange (CreateChatMessages (player, 
							new string[] { TweetStringValues.IgnobleChoices, TweetStringValues.IgnobleOuch }));
					}
				}
			}
		}

		return possibleMessages;
	}

	//ReplaceLordAction
	private List<ChatMessageModel> GetTweetsForAction(ReplaceLordAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		if (action.TriggerCard.Type == CardType.Monk && action.TargetFief.Properties.Any(x => x.Type == CardType.Cathedral))
		{
			if (IsPlayerAI(action.Actor)) {
				possibleMessages.AddRange (CreateChatMessages (action.Actor, 
					new string[] { TweetStringValues.VictoryFateKind, TweetStringValues.GreetingsSicilian }));
			} else {
				foreach (IPlayer player in action.Match.LivingPlayers) {
					if (IsPlayerAI(player)) {
						possibleMessages.AddRange (CreateChatMessages (player, 
							new string[] { TweetStringValues.IgnobleChoices, TweetStringValues.IgnobleOuch }));
					}
				}
			}
		}

		return possibleMessages;
	}

	//AddPropertyAction
	private List<ChatMessageModel> GetTweetsForAction(AddPropertyAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		// Lord is null-checked because a fief may have no lord yet when the Cathedral is added.
		if (action.TriggerCard.Type == CardType.Cathedral && action.TargetFief.Lord != null && action.TargetFief.Lord.Type == CardType.Monk)
		{
			if (IsPlayerAI(action.Actor)) {
				possibleMessages.AddRange (CreateChatMessages (action.Actor, 
					new string[] { TweetStringValues.VictoryFateKind, TweetStringValues.GreetingsSicilian }));
			} else {
				foreach (IPlayer player in action.Match.LivingPlayers) {
					if (IsPlayerAI(player)) {
						possibleMessages.AddRange (CreateChatMessages (player, 
							new string[] { TweetStringValues.IgnobleChoices, TweetStringValues.IgnobleOuch }));
					}
				}
			}
		}

		return possibleMessages;
	}

	//BuildFiefAction
	private List<ChatMessageModel> GetTweetsForAction(BuildFiefAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		if (IsPlayerAI(action.Actor)) {
			int playerFiefs = action.Actor.Fiefs.Count;
			int maxOpponentFiefs = 0;
			foreach (IPlayer player in action.Match.LivingPlayers) {
				if (!player.Equals (action.Actor) && player.Fiefs.Count > maxOpponentFiefs) {
					maxOpponentFiefs = player.Fiefs.Count;
				}
			}

			// The actor must lead the best opponent by more than two. With 5 own fiefs, a best
			// opponent with 2 passes (4 < 5), and one with 3 fails (5 < 5 is false).
			if (maxOpponentFiefs + 2 < playerFiefs) {//max opponent
				possibleMessages.AddRange (CreateChatMessages (action.Actor, 
					new string[] { TweetStringValues.NobleBalance, TweetStringValues.VictoryWeak }));
			}
		}

		return possibleMessages;
	}

	//SendEmissaryAction
	private List<ChatMessageModel> GetTweetsForAction(SendEmissaryAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		// Only before the Vikings have drawn army cards; afterwards emissaries bring no lines.
		if (!action.Match.Vikings.HaveDrawnArmyCards)
		{
			foreach (IPlayer player in action.Match.LivingPlayers)
			{
				if (IsPlayerAI(player)) {
					possibleMessages.AddRange (CreateChatMessages (player, 
						new string[] { TweetStringValues.VikingsFickle, TweetStringValues.VikingsOutrun }));
				}
			}
		}

		return possibleMessages;
	}

	//VikingDrawPlayerTokenAction
	private List<ChatMessageModel> GetTweetsForAction(VikingDrawPlayerTokenAction action)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		foreach (IPlayer player in action.Match.LivingPlayers) {
			if (IsPlayerAI (player))
			{
				// The player controlling the Vikings gets the invader line; every other living AI
				// player gets the fearful lines.
				if (action.vikingsController == player) {
					possibleMessages.AddRange (CreateChatMessages (player, 
						new string[] { TweetStringValues.VikingsInvaders }));
				} else {
					possibleMessages.AddRange (CreateChatMessages (player, 
						new string[] { TweetStringValues.VikingsBeasts, TweetStringValues.DefeatStorms, TweetStringValues.StruggleWheelOfFate }));
				}
			}
		}

		return possibleMessages;
	}

	/// <summary>
	/// Any AI type other than NotAI counts as AI. With entries present, each checked player needs
	/// an entry whose user ServiceIdentifier equals the player's UserServiceIdentifier; otherwise
	/// FirstOrDefault returns null and reading PlayerAIType throws.
	/// </summary>
	private bool IsPlayerAI(IPlayer player)
	{
		if (playerMatchEntries == null) {
			return player.IsAIPlayer;
		} else {
			return playerMatchEntries.FirstOrDefault (x => x.User.ServiceIdentifier.Equals (player.UserServiceIdentifier)).PlayerAIType != AIType.NotAI;
		}
	}

	private void PickAndSendTweet(List<ChatMessageModel> messages, System.Random random)
	{
		// This is the second draw from the same generator after the speak roll, giving an index
		// from 0 to Count-1 with equal weight.
		int entryForSending = random.Next(0, messages.Count);
		InGameChatNotificationPanelBehavior.Instance.ShowLocalChatMessage(messages[entryForSending]);
	}

	private List<ChatMessageModel> CreateChatMessages(IPlayer player, string[] allTweets)
	{
		List<ChatMessageModel> possibleMessages = new List<ChatMessageModel>();

		foreach (string tweet in allTweets)
		{
			// One message per string, all attributed to the same player and kept in array order,
			// so the array order matters for the seeded pick.
			possibleMessages.Add (new ChatMessageModel (tweet, player));
		}
		return possibleMessages;
	}


	/// <summary>
	/// The guid must have at least three characters, or indexing throws. The int shift keeps only
	/// 32 bits, so the first character's bits are shifted out and the seed is (second char &lt;&lt;
	/// 16) + third char. For "123", that is 50 * 65536 + 51 = 3276851, and any GUIDs sharing those
	/// two characters get identical random sequences.
	/// </summary>
	private System.Random GetRandomFromGUID(string guid)
	{
		char[] guidChars = guid.ToCharArray ();

		int hashVal = 0;
		for (int i = 0; i < 3; i++) {
			hashVal = (hashVal << 16) + guidChars [i];
		}

		System.Random random = new System.Random(hashVal);

		return random;
	}
}
