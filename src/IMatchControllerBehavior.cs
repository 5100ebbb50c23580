/*
 * Commits game actions through four overloads, each dropping a trailing parameter: the
 * already-rendered flag, the failure callback, then the success callback. It also lists the local
 * human players.
 */
using CymeMex.Models.v1;
using System;
using System.Collections.Generic;

public interface IMatchControllerBehavior {

	void CommitAction(IOrtusAction action, Action success, Action failure, bool actionAlreadyRendered);
	void CommitAction(IOrtusAction action, Action success, Action failure);
	void CommitAction(IOrtusAction action, Action success);
	void CommitAction(IOrtusAction action);
	IEnumerable<IPlayer> GetLocalHumanPlayers();

}
