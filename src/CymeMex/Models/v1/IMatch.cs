/*
 * Declares a whole game: its identity, start date, king card, four shared decks, Vikings model and
 * player. Its players are split into living, dead and forfeited lists. Setup, CommitAction and
 * KillPlayer are the main mutators. Queries cover the current round, player and turn, past turns,
 * committed actions, church control, game over and the winner. Collections are read-only, so
 * players, center cards and the joust banner change through the interface's own add, set and
 * remove calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
	public interface IMatch : IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		string Name { get; }  

		DateTime StartDate { get; }

		ICard KingCard { get; }

		IDeck SharedArmyDeck { get; }

		IDeck SharedJoustDeck { get; }

		IDeck SharedBattleDeck { get; }
		
		IDeck SharedVikingsDeck { get; }

		ReadOnlyCollection<IPlayer> Players { get; }
		
		ReadOnlyCollection<IPlayer> LivingPlayers { get; }

		ReadOnlyCollection<IPlayer> DeadPlayers { get; }

		ReadOnlyCollection<IPlayer> ForfeitedPlayers { get; }

		ReadOnlyCollection<ICard> CenterCards { get; }

		ICard JoustBannerCard { get; }

		void SetJoustBannerCard(ICard card);

		void RemoveJoustBannerCard();

		void AddCenterCard(ICard card);

		void RemoveCenterCard(ICard card);

		IPlayer King();

		IVikingsModel Vikings { get; }
		
		IPlayer VikingsPlayer { get; }

		void AddPlayer(IPlayer player);
		
		void KillPlayer(IPlayer player, DeathType deathType);

		ReadOnlyCollection<ITurn> PreviousTurns { get; }

		void CommitAction(IOrtusAction action);

		int CurrentRound();

		IPlayer CurrentPlayer();

		ITurn CurrentTurn();

		DateTime LastActionDate();

		IOrtusAction LastAction();

		List<IOrtusAction> GetAllCommittedActions();

		IOrtusAction ActionWithIdentifier(string GUID);

		IPlayer PlayerWithChurchControl();

		IPlayer PlayerWithDeck(IDeck deck);
		
		void Setup();
		
		bool HasStarted { get; set; }

		bool IsTournamentRules { get; }
		
		bool IsOneFullRoundOfTurnsCompleted();

		bool AreTwoFullRoundsOfTurnsCompleted();
		
		bool IsGameOver();
		
		IPlayer WinningPlayer();
	}
}
