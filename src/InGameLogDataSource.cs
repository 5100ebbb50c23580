/*
 * Builds the rows of an in-game action log from a match's action list, for display through the
 * IActionLogDataSource row accessors. The constructor first rewrites the list: it splits each
 * merged kill action into one action per killed player and folds runs of tower builds by one
 * player into a single row. Each remaining action becomes an ActionRowLogModel whose text,
 * subtexts and category come from the three private helpers at the end. Rows without text are
 * dropped and the rest are sorted newest first, so every row index the accessors take refers to
 * that sorted list.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class InGameLogDataSource : IActionLogDataSource
{
	/// <summary>
	/// One display row; text already holds its markup, index is the action's position in the
	/// rewritten list and breaks ties when sorting.
	/// </summary>
	private class ActionRowLogModel
	{
		public string text;
		public List<string> subtexts;
		public ActionLogRowType rowType;
		public ActionLogActionType actionType;
		public IPlayer actor;
		public int index;
		/// <summary>
		/// Side-effect rows are ordered by index alone, never by timestamp.
		/// </summary>
		public bool sideEffect;
		public DateTime timestamp;
	}

	/// <summary>
	/// Filled and sorted once in the constructor; every accessor indexes into it.
	/// </summary>
	private List<ActionRowLogModel> allModels = new List<ActionRowLogModel>();

	/// <summary>
	/// The removals and insertions below are applied to the list passed in, not to a copy.
	/// </summary>
	public InGameLogDataSource(List<IOrtusAction> actions)
	{
		//Split out subactions in merged kill player actions
		List<IOrtusAction> killPlayerActions = actions.Where(x => x.Type.Equals(ActionType.KillPlayer)).ToList();
		// Each action whose Type is KillPlayer is cast to KillPlayersAction here, so it must be
		// one.
		foreach (KillPlayersAction killPlayerAction in killPlayerActions)
		{
			int originalIndex = actions.IndexOf(killPlayerAction);
			actions.RemoveAt(originalIndex);
			List<IOrtusAction> subActions = new List<IOrtusAction>();
			// One new action per killed player, with that player as Actor, so each death gets its
			// own row named and coloured for the dead player.
			foreach (IPlayer killedPlayer in killPlayerAction.KilledPlayers)
			{
				KillPlayersAction subAction = new KillPlayersAction(killPlayerAction.Match, killPlayerAction);
				subAction.Actor = killedPlayer;
				subActions.Add(subAction);
			}
			// Inserts one slot before the merged action's old position: a merged action removed
			// from index 5 has its parts inserted at 4, ahead of the action that was at 4; at
			// index 0 they go to 0.
			actions.InsertRange(Math.Max(0, originalIndex - 1), subActions);
		}
		for (int i = 0; i < actions.Count; i++)
		{
			IOrtusAction action = actions[i];
			if(action is CreateTowersAction)
			{
				int towersCreated = (action as CreateTowersAction).TowersCreated.Count;
				// Folds following tower builds while the next action is also a CreateTowersAction
				// by the same user identifier; three in a row with 1, 2 and 1 towers become one
				// row reading 4 Towers, and the later two are removed so the loop does not visit
				// them again.
				while(i + 1 < actions.Count && actions[i + 1] is CreateTowersAction && action.Actor.UserServiceIdentifier.Equals(actions[i + 1].Actor.UserServiceIdentifier))
				{
					towersCreated += (actions[i + 1] as CreateTowersAction).TowersCreated.Count;
					actions.RemoveAt(i + 1);
				}
				ActionRowLogModel rowLogModel = CustomCreateTowersActionRowLogModel(towersCreated, action as CreateTowersAction);
				// The index is taken after earlier merges and removals, so it is the position in
				// the edited list.
				rowLogModel.index = i;
				allModels.Add(rowLogModel);
			}else
			{
				ActionRowLogModel rowLogModel = ActionToActionRowLogModel(action);
				rowLogModel.index = i;
				allModels.Add(rowLogModel);
			}
		}
		// Actions for which TextForAction returns null, such as PlayerForfeit or unhandled types,
		// are left out of the log here.
		allModels.RemoveAll(x => string.IsNullOrEmpty(x.text));
		// Sorts in descending order. When neither row is a side effect, the later CommitDate comes
		// first; equal timestamps, or any pair involving a side effect, fall back to the higher
		// index first.
		allModels.Sort(delegate(ActionRowLogModel x, ActionRowLogModel y)
		{
			int ret = 0;
			if(!x.sideEffect && !y.sideEffect)
			{
				ret = y.timestamp.CompareTo(x.timestamp);
			}
			if(ret == 0)
			{
				ret = y.index.CompareTo(x.index);
			}
			return ret;
		});
	}

	/// <summary>
	/// Builds the row for a folded run of tower builds, using the summed count and the first
	/// action's actor and CommitDate. Unlike TextForAction, this text gets no OrtusColors prefix.
	/// </summary>
	private ActionRowLogModel CustomCreateTowersActionRowLogModel(int towersCreated, CreateTowersAction originalAction)
	{
		ActionRowLogModel rowModel = new ActionRowLogModel();
		rowModel.actor = originalAction.Actor;
		rowModel.text = "built [b]" + towersCreated + (towersCreated == 1 ? " Tower" : " Towers") +"[/b]";
		rowModel.subtexts = new List<string>();
		rowModel.actionType = ActionLogActionType.Tower;
		rowModel.sideEffect = false;
		rowModel.timestamp = originalAction.CommitDate;
		rowModel.rowType = ActionLogRowType.Action;
		return rowModel;
	}

	private ActionRowLogModel ActionToActionRowLogModel(IOrtusAction action)
	{
		ActionRowLogModel rowModel = new ActionRowLogModel();

		// Viking token draws are credited to vikingsController rather than the action's Actor,
		// which sets the name and colour the row shows.
		if(action is VikingDrawPlayerTokenAction)
		{
			rowModel.actor = (action as VikingDrawPlayerTokenAction).vikingsController;
		}else
		{
			rowModel.actor = action.Actor;
		}

		rowModel.text = TextForAction(action);
		rowModel.subtexts = SubtextForAction(action);
		rowModel.actionType = ActionLogActionTypeForAction(action);
		rowModel.sideEffect = action.IsSideEffectAction();
		rowModel.timestamp = action.CommitDate;
		rowModel.rowType = ActionLogRowType.Action;
		return rowModel;
	}

	#region IActionLogDataSource implementation

	public int NumberOfActions()
	{
		return allModels.Count;
	}

	/// <summary>
	/// True only when the row has a non-null, non-empty subtext list.
	/// </summary>
	public bool ShouldShowSubtextForRow(int i)
	{
		List<string> subtexts = SubtextsForRow(i);
		return subtexts != null && subtexts.Count > 0;
	}

	public ActionLogRowType ActionLogRowTypeForRow(int i)
	{
		return allModels[i].rowType;
	}

	/// <summary>
	/// All row accessors take an index from 0 to NumberOfActions() - 1 into the sorted list.
	/// </summary>
	public string TextForRow(int i)
	{
		return allModels[i].text;
	}

	public List<string> SubtextsForRow(int i)
	{
		return allModels[i].subtexts;
	}

	public ActionLogActionType ActionLogActionTypeForRow (int i)
	{
		return allModels[i].actionType;
	}

	public PlayerColor PlayerColorForRow(int i)
	{
		IPlayer player = allModels[i].actor;
		// Any actor flagged as the Viking player gets the Vikings colour, whatever its DeckColor.
		if(player.IsVikingPlayer)
		{
			return PlayerColor.Vikings;
		}else
		{
			return player.DeckColor;
		}
	}

	public string PlayerNameForRow(int i)
	{
		IPlayer p = allModels[i].actor;
		return p.Name;
	}

	#endregion

	/// <summary>
	/// Checks run in order and the first match wins, so an action by the Viking player is Vikings
	/// even when it is an attack, and political actions are Political before the type switch is
	/// reached.
	/// </summary>
	private ActionLogActionType ActionLogActionTypeForAction(IOrtusAction action)
	{
		//vikings
		if(action.Actor.IsVikingPlayer)
		{
			return ActionLogActionType.Vikings;
		}
		// Viking attacks and emissaries count as Vikings even when a normal player acts.
		if((action is IAttackAction && (action as IAttackAction).IsVikingAttack) || action is SendEmissaryAction)
		{
			return ActionLogActionType.Vikings;
		}

		//political
		if(action  is IPoliticsAction)
		{
			return ActionLogActionType.Political;
		}
		if(action is CoronatePrinceAction)
		{
			return ActionLogActionType.Bequeath;
		}

		if(action is TrainTroopsAction)
		{
			return ActionLogActionType.Recruit;
		}

		switch(action.Type)
		{
		case ActionType.AttackTowers:
		case ActionType.AttackRaid:
		case ActionType.AttackSiege:
			return ActionLogActionType.Attack;
		case ActionType.CreateTowers:
			return ActionLogActionType.Tower;
		case ActionType.KillPlayer:
			return ActionLogActionType.Death;
		// Any action type not handled above is shown as a card play.
		default:
			return ActionLogActionType.Card;
		}
	}

	/// <summary>
	/// Returns null for any type or sub-case without a text, which removes the action from the log;
	/// the colour prefix is added only to non-null text.
	/// </summary>
	private string TextForAction(IOrtusAction action)
	{
		string text = null;
		switch(action.Type)
		{
		case ActionType.AbbotReveal:
			text = "[b]revealed " + (action as AbbotRevealAction).TargetPlayer.EncodedName + "'s hand[/b] to the table";
			break;
		case ActionType.AddCathedral:
			text = "played a [b]Cathedral[/b]";
			break;
		case ActionType.AddChurch:
			text = "played a [b]Church[/b]";
			break;
		case ActionType.AddLand:
			text = "played a [b]Land[/b]";
			break;
		case ActionType.AddMarketplace:
			text = "played a [b]Market Town[/b]";
			break;
		case ActionType.AttackRaid:
			text = "raided [b]" + (action as AttackAction).TargetPlayer.EncodedName + "'s Properties[/b]";
			if ((action as AttackAction).IsVikingAttack) {
				text += " with the Vikings";
			}
			break;
		case ActionType.AttackSiege:
			text = "sieged [b]" + (action as AttackAction).TargetPlayer.EncodedName + "'s Fief[/b]";
			if ((action as AttackAction).IsVikingAttack) {
				text += " with the Vikings";
			}
			break;
		case ActionType.AttackTowers:
			text = "attacked [b]" + (action as AttackAction).TargetPlayer.EncodedName + "'s Towers[/b]";
			if ((action as AttackAction).IsVikingAttack) {
				text += " with the Vikings";
			}
			break;
		case ActionType.Banquet:
			text = "played a [b]Banquet[/b]";
			break;
		case ActionType.BecomeKing:
			text = "became [b]King[/b]!";
			break;
		case ActionType.BeginJoust:
			text = "initiated a [b]Joust[/b]";
			break;
		case ActionType.BuildFief:
			text = "built a new [b]" + StringValues.GetStringForCardType((action as BuildFiefAction).TriggerCard.Type) + "[/b]";
			break;
		case ActionType.CoronatePrince:
			text = "[b]bequeathed[/b] his Earldom";
			break;
		case ActionType.CreateTowers:
			int towersCreated = (action as CreateTowersAction).TowersCreated.Count;
			text = "built [b]" + towersCreated + (towersCreated == 1 ? " Tower" : " Towers") +"[/b]";
			break;
		case ActionType.InstallLord:
			text = "installed a [b]" + StringValues.GetStringForCardType((action as InstallLordAction).TriggerCard.Type) + "[/b] in his Fief";
			break;
		case ActionType.IntrigueArmy:
			text = "played an [b]Intrigue[/b] on [b]" + (action as IntrigueAction).TargetPlayer.EncodedName + "'s Armies[/b]";
			break;
		case ActionType.IntrigueFief:
			text = "played an [b]Intrigue[/b] on [b]" + (action as IntrigueAction).TargetPlayer.EncodedName + "'s Fief[/b]";
			break;
		case ActionType.IntrigueMercenary:
			text = "played an [b]Intrigue[/b] on [b]" + (action as IntrigueAction).TargetPlayer.EncodedName + "'s Mercenary[/b]";
			break;
		case ActionType.KillPlayer:
			// A death type not listed leaves text null, so that death gets no row.
			switch((action as KillPlayersAction).deathType)
			{
			case DeathType.Forfeit:
				text = "[b]resigned[/b] from the game!";
				break;
			case DeathType.LostFiefs:
				text = "was [b]eliminated[/b] from the game!";
				break;
			case DeathType.OutOfCards:
				text = "[b]died[/b] of old age!";
				break;
			}
			break;
		case ActionType.PlaceMercenary:
			text = "placed a [b]Mercenary[/b]";
			break;
		case ActionType.PlayBanner:
			text = "played a [b]Banner[/b] to seek Kingship";
			break;
		case ActionType.PlayerForfeit:
			break;
		case ActionType.ReplaceLord:
			text = "replaced a [b]" + StringValues.GetStringForCardType((action as ReplaceLordAction).ReplacedLordCard.Type) + " Lord[/b] with a [b]" + StringValues.GetStringForCardType((action as ReplaceLordAction).TriggerCard.Type) + "[/b]";
			break;
		case ActionType.SendEmissary:
			text = "sent a [b]" + StringValues.GetStringForCardType((action as SendEmissaryAction).TriggerCard.Type) + " Emissary[/b] to the Vikings";
			break;
		case ActionType.TrainArmies:
			int trainedArmies = (action as TrainTroopsAction).TrainedArmies.Count;
			text = "trained [b]" + trainedArmies + (trainedArmies == 1 ? " Army" : " Armies") + "[/b]";
			break;
		case ActionType.TreacheryLord:
			text = "played a [b]Treachery[/b] on [b]" + (action as TreacheryAction).TargetPlayer.EncodedName + "'s " + StringValues.GetStringForCardType((action as TreacheryAction).TargetLord.Type) + "[/b]";
			break;
		case ActionType.TreacheryMercenary:
			text = "played a [b]Treachery[/b] on [b]" + (action as TreacheryAction).TargetPlayer.EncodedName + "'s Mercenary[/b]";
			break;
		case ActionType.TreacheryPlayer:
			text = "played a [b]Treachery[/b] on [b]" + (action as TreacheryAction).TargetPlayer.EncodedName + "'s Hand[/b]";
			break;
		case ActionType.VikingDrawCards:
			// More than one card drawn reads as the Vikings arriving, one card as a plain draw.
			if((action as VikingDrawCardsAction).cardsToDraw.Count > 1)
			{
				text = "[b]arrived[/b]!";
			}else
			{
				text = "drew a card";
			}
			break;
		case ActionType.VikingDrawPlayerToken:
			text = "assumed control of the Vikings";
			break;
		case ActionType.VikingRemoveBead:
			VikingRemoveBeadAction removeBead = (VikingRemoveBeadAction)action;
			// A bead move that removes the last bead gets no text and so no row.
			if(!removeBead.AllBeadsRemoved)
			{
				text = "moved a bead";
			}
			break;
		default:
			break;
		}
		if(text != null)
		{
			return OrtusColors.ColorStringPrefixTextSoNGUIWorks + text;
		}
		return text;
	}

	/// <summary>
	/// Returns zero or more lines shown under a row. Politics, attack and joust actions are the
	/// only kinds that can produce lines; any other action gets an empty list.
	/// </summary>
	private List<string> SubtextForAction(IOrtusAction action)
	{
		List<string> ret = new List<string>();
		string subtext = string.Empty;

		if(action is IPoliticsAction)
		{
			IPoliticsAction politicsAction = (action as IPoliticsAction);

			// Adds the failure line only when the first resign-battle subaction was made by the
			// same player who started the political action.
			ResignPoliticsBattleAction resignPoliticsBattle = politicsAction.SubActions.FirstOrDefault(x => x.Type.Equals(ActionType.PoliticsResignBattle)) as ResignPoliticsBattleAction;

			if(resignPoliticsBattle != null && resignPoliticsBattle.Actor.Equals(action.Actor))
			{
				subtext = "The political attack failed!";
				ret.Add(subtext);
			}

		}else if(action is IAttackAction)
		{
			// Builds the battle outcome sentence first; the damage text below is appended to it,
			// so both end up on one line, such as "The attackers won! The Fief was destroyed!".
			AttackAction attackAction = (action as AttackAction);

			if(attackAction.BattleCard != null)
			{
				switch(attackAction.BattleCard.Type)
				{
				case CardType.BattleAttackWins:
					subtext = "The attackers won! ";
					break;
				case CardType.BattleDefenderWins:
					subtext = "The defenders won! ";
					break;
				case CardType.BattleChurchDecides:
					if(attackAction.ChurchDecidedCard != null)
					{
						ChurchDecidesAction churchDecides = (ChurchDecidesAction)attackAction.SubActions.FirstOrDefault(x => x.Type.Equals(ActionType.AttackChurchDecides));
						
						if(churchDecides != null)
						{
							// Stays "Normal Battle. " unless the chosen outcome card is an
							// attacker or defender win.
							string battleOutcome = "Normal Battle. ";
							switch(churchDecides.BattleOutcomeCard.Type)
							{
							case CardType.BattleAttackWins:
								battleOutcome = "Attacker Wins! ";
								break;
							case CardType.BattleDefenderWins:
								battleOutcome = "Defender Wins! ";
								break;
							default:
								break;
							}
							subtext = churchDecides.Actor.EncodedName + " chose " + battleOutcome;
						}
					}
					break;
				default:
					break;
				}
			}


			List<ISubAction> damageAssignmentSubActions = attackAction.SubActions.Where(x => x.Type.Equals(ActionType.AttackDamageAssignment)).ToList();
			// Only the first damage assignment for the defending side is used for the
			// destroyed-card summary.
			MilitaryDamageAssignmentAction defenseDmgAssignAction = (MilitaryDamageAssignmentAction)damageAssignmentSubActions.FirstOrDefault(x => !((MilitaryDamageAssignmentAction)x).IsAttackerDamageAssignment);
			if(defenseDmgAssignAction != null)
			{
			switch(defenseDmgAssignAction.AttackAction.Type)
			{
			case ActionType.AttackSiege:
				{
						List<ICard> fiefCards = defenseDmgAssignAction.DamageAssignment.AssignmentPairs.Select(x => x.Key).Where(x => x.Type.IsFiefAnchorCardType()).ToList();
						// A fief anchor card counts as destroyed when the manifest moved it and it
						// did not come from the Towers.
						ICard fiefCard = fiefCards.FirstOrDefault(x => defenseDmgAssignAction.Manifest.TransferedCards().Contains(x) && !defenseDmgAssignAction.Manifest.OriginForCard(x).Matches(GameLocation.Towers));
						if(fiefCard != null)
						{
						subtext += "The Fief was destroyed!";
						}

					break;
				}
			case ActionType.AttackRaid:
				{
					List<ICard> propertyCards = defenseDmgAssignAction.DamageAssignment.AssignmentPairs.Select(x => x.Key).Where(x => x.Type.IsPropertyType()).ToList();
					List<ICard> properties = propertyCards.Where(x => defenseDmgAssignAction.Manifest.TransferedCards().Contains(x) && !defenseDmgAssignAction.Manifest.OriginForCard(x).Matches(GameLocation.Towers)).ToList();
					// Counts moved property cards not from the Towers; two read "2 Properties were
					// destroyed!".
					int count = properties.Count;
					if(count > 0)
					{
						subtext += count + (count > 1 ? " Properties were destroyed!" : " Property was destroyed!");
					}
					break;
				}
			case ActionType.AttackTowers:
				List<ICard> cards = defenseDmgAssignAction.Manifest.TransferedCards();
				// For tower attacks, only moved cards whose origin is the Towers are counted.
				int towers = cards.Where(x => defenseDmgAssignAction.Manifest.TransferedCards().Contains(x) && defenseDmgAssignAction.Manifest.OriginForCard(x).Matches(GameLocation.Towers)).Count();
				if(towers > 0)
				{
					subtext += towers + (towers > 1 ? " Towers were destroyed!" : " Tower was destroyed!");
				}
				break;
			default:
				break;
			}
			}

			if(!string.IsNullOrEmpty(subtext))
				ret.Add(subtext);

			// Each damage assignment, attacker's and defender's, adds its own line of losses,
			// unless its manifest records a killed player.
			foreach(MilitaryDamageAssignmentAction damageAssignmentAction in damageAssignmentSubActions)
			{
				if(damageAssignmentAction.Manifest.KilledPlayers().Count == 0)
				{
					subtext = string.Empty;

					IMilitaryForce blockingForce = damageAssignmentAction.BlockingForce();
					if(blockingForce != null)
					{
						// Counts per card type the blocking cards whose destination is the discard
						// or kill location.
						Dictionary<CardType, int> blockingCards = new Dictionary<CardType, int>();
						foreach(CardOriginPair pair in blockingForce.CardOriginPairs)
						{
							OrtusLocation location = damageAssignmentAction.Manifest.DestinationForCard(pair.Card);
							if(location.WrappedLocation.Equals(GameLocation.Discard) || location.WrappedLocation.Equals(GameLocation.Kill))
							{
								int num = 0;
								blockingCards.TryGetValue(pair.Card.Type, out num);
								blockingCards[pair.Card.Type] = num + 1;
							}
						}

						if(blockingCards.Count > 0)
						{
							string playerName = string.Empty;
							// On the attacking side of a Viking attack the losses are credited to
							// the Vikings player's Name; otherwise to the blocking player's
							// EncodedName.
							if(damageAssignmentAction.IsAttackerDamageAssignment && attackAction.IsVikingAttack)
							{
								playerName = attackAction.Match.VikingsPlayer.Name;
							}else
							{
								playerName = damageAssignmentAction.BlockingPlayer().EncodedName;
							}
							subtext += playerName + " lost ";
							int i = 0;
							// Joins the counts in the dictionary's enumeration order. With three
							// types, the first is followed by a comma and the second by "and", as
							// in "lost a Knight, 2 Mercenaries and 3 Infantry". A count of 1 gets
							// "a"; Mercenary has its own plural, and ArmyInfantry and
							// VikingArmyViking take no "s".
							foreach(KeyValuePair<CardType, int> kp in blockingCards)
							{
								string n = string.Empty;
								if(kp.Value == 1)
								{
									n += "a " + StringValues.GetStringForCardType(kp.Key);
								}else
								{
									n += kp.Value + " ";
									if(kp.Key == CardType.Mercenary)
									{
										n += "Mercenaries";
									}else
									{
										n += StringValues.GetStringForCardType(kp.Key) + ((kp.Key == CardType.ArmyInfantry || kp.Key == CardType.VikingArmyViking) ? string.Empty : "s");
									}

								}
								if(i == blockingCards.Count - 2)
								{
									n += " and ";
								}else if(i != blockingCards.Count - 1)
								{
									n += ", ";
								}

								subtext += n;
								i++;
							}
						}
					}
					if(!string.IsNullOrEmpty(subtext))
						ret.Add(subtext);
				}		


			}

		}else if(action is IJoustParentAction)
		{
			JoustParentAction jpa = (action as JoustParentAction);
			IJoustObject joustModel = jpa.JoustModel;
			// A joust gets a line only once its cleanup subaction exists.
			if(jpa.SubActions.Any(x => x.Type.Equals(ActionType.JoustCleanup)))
			{
				// With 3 antes and 2 tilters this reads "won 2 Properties by the lance"; one ante
				// is subtracted from the count shown. One tilter with several antes claims them
				// uncontested, and any other case reads as cancelled.
				if(joustModel.PlayerTilters.Count > 1)
				{
					subtext = joustModel.WinningPlayer.EncodedName + " won " + (joustModel.PlayerAntes.Count - 1) + " Properties by the lance";
				}else if(joustModel.PlayerTilters.Count == 1 && joustModel.PlayerAntes.Count > 1)
				{
					subtext = joustModel.WinningPlayer.EncodedName + " claimed " + (joustModel.PlayerAntes.Count - 1) + " Properties without contention";
				}
				else
				{
					subtext = "The Joust was canceled due to inclement weather";
				}
				ret.Add(subtext);
			}
		}

		return ret;
	}
}
