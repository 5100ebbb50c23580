// Part of the stand-in for the engine's player: what the screen shows, in text, and the board objects that a
// click (the UI camera's part) or a long press reaches, named by what they show.
using System;
using System.Collections.Generic;
using System.Linq;
using CymeMex.Models.v1;
using UnityEngine;

namespace Player
{
	internal static class Board
	{
		// Every board object a player can click: a card by its owner, pile, place and the type it shows
		// ("Ann hand 3 Knight", "Ann fief 1 2 Farm", "Bob hand 4"), a deck or an area by its owner and kind.
		internal static List<KeyValuePair<string, MonoBehaviour>> Places()
		{
			List<KeyValuePair<string, MonoBehaviour>> places = new List<KeyValuePair<string, MonoBehaviour>>();
			GameBehavior game = GameBehavior.Instance;
			IMatch match = game == null ? null : game.MatchModel;
			if (match == null) {
				// Outside a match (the introduction, the deck builder) a card is named by the behaviours
				// that hold it, its type and its place among those alike, from the top ("AvailableCardsContainer DeckBuilderStack Knight 2").
				foreach (var alike in UnityEngine.Object.FindObjectsOfType<CardBehavior>().Where(c => c.CardModel != null && c.gameObject.activeInHierarchy)
					.GroupBy(c => (string.Join(" ", Holders(c)) + " " + c.CardModel.Type).Trim())) {
					int i = 0;
					// The card laid last on a stack lies on top: it is the first.
					foreach (CardBehavior card in alike.OrderByDescending(c => Sibling(c.transform))) {
						Add(places, alike.Key + " " + ++i, card);
					}
				}
				return places;
			}
			foreach (IPlayer p in Owners(match)) {
				string owner = Name(p);
				bool mine = p == CameraBehavior.Instance.PlayerWithPerspective;
				Cards(places, owner + " hand", p.Hand, mine);
				Cards(places, owner + " armies", p.ArmyHand, mine);
				for (int i = 0; i < p.Fiefs.Count; i++) {
					Cards(places, owner + " fief " + (i + 1), Fief(p.Fiefs[i]));
				}
				for (int i = 0; i < p.ArmyLeaders.Count; i++) {
					Cards(places, owner + " army " + (i + 1), Army(p.ArmyLeaders[i]));
				}
				Cards(places, owner + " tower", p.Towers);
				Cards(places, owner + " banner", p.BannersContainer.BannerCards);
				Cards(places, owner + " joust", p.JoustCards);
				Cards(places, owner + " discard", p.DiscardPile);
				PlayerBehavior pb = ModelBehaviorMapper.Instance.GetBehaviorForModel(p) as PlayerBehavior;
				if (pb != null) {
					Add(places, owner + " deck", pb.PlayerDeckBehavior);
					Add(places, owner + " target", pb.TargetBehavior);
				}
			}
			Cards(places, "center", match.CenterCards);
			Add(places, "center area", game.CenterPlayableAreaBehavior);
			Add(places, "center target", game.CenterTargetBehavior);
			Add(places, "army deck", game.ArmyDeckBehavior);
			Add(places, "battle deck", game.BattleDeckBehavior);
			Add(places, "joust deck", game.JoustDeckBehavior);
			VikingBehavior vikings = UnityEngine.Object.FindObjectOfType<VikingBehavior>();
			if (vikings != null) {
				Add(places, "Vikings target", vikings.TargetBehavior);
				Add(places, "bag", vikings.BagBehavior);
			}
			// A playable area is named after the player, fief or army it lies on.
			foreach (PlayableAreaBehavior area in UnityEngine.Object.FindObjectsOfType<PlayableAreaBehavior>()) {
				if (area != game.CenterPlayableAreaBehavior) {
					Add(places, AreaOwner(places, area) + " area", area);
				}
			}
			HashSet<MonoBehaviour> named = new HashSet<MonoBehaviour>(places.Select(p => p.Value));
			int other = 0;
			foreach (CardBehavior card in UnityEngine.Object.FindObjectsOfType<CardBehavior>()) {
				if (!named.Contains(card) && card.CardModel != null && Holder<IDeckBehavior>(card) == null) {
					Add(places, "card " + ++other + " " + card.CardModel.Type, card);
				}
			}
			return places;
		}

		static IEnumerable<IPlayer> Owners(IMatch match)
		{
			IPlayer me = CameraBehavior.Instance.PlayerWithPerspective;
			return match.Players.OrderBy(p => p == me ? 0 : 1).Concat(new[] { match.VikingsPlayer }).Where(p => p != null);
		}

		static string Name(IPlayer p)
		{
			return p.IsVikingPlayer ? "Vikings" : p.Name.Replace(' ', '_');
		}

		static IEnumerable<ICard> Fief(IFief fief)
		{
			IEnumerable<ICard> cards = new[] { fief.Anchor, fief.Lord }.Where(c => c != null);
			return cards.Concat(fief.Properties);
		}

		static IEnumerable<ICard> Army(IArmyLeader leader)
		{
			return new[] { leader.Anchor }.Concat(leader.SlottedArmies);
		}

		// A card shows its type, but for the cards in another player's hands.
		static void Cards(List<KeyValuePair<string, MonoBehaviour>> places, string pile, IEnumerable<ICard> cards, bool shown = true)
		{
			int i = 0;
			foreach (ICard card in cards.Where(c => c != null)) {
				CardBehavior behaviour = ModelBehaviorMapper.Instance.GetBehaviorForModel(card) as CardBehavior;
				i++;
				if (behaviour != null) {
					Add(places, pile + " " + i + (shown ? " " + card.Type : ""), behaviour);
				}
			}
		}

		// The components on the object itself (the engine stand-in answers only for its children too).
		internal static IEnumerable<T> On<T>(Transform t)
		{
			return t.GetComponentsInChildren<T>().Where(c => ((Component)(object)c).transform == t);
		}

		static T Holder<T>(Component c) where T : class
		{
			for (Transform t = c.transform.parent; t != null; t = t.parent) {
				T found = On<MonoBehaviour>(t).OfType<T>().FirstOrDefault();
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		static int Sibling(Transform t)
		{
			for (int i = 0; t.parent != null && i < t.parent.childCount; i++) {
				if (t.parent.GetChild(i) == t) {
					return i;
				}
			}
			return 0;
		}

		static IEnumerable<string> Holders(Component c)
		{
			List<string> names = new List<string>();
			for (Transform t = c.transform.parent; t != null; t = t.parent) {
				names.InsertRange(0, On<MonoBehaviour>(t).Where(b => b.GetType().Assembly == typeof(GameBehavior).Assembly)
					.Select(b => b.GetType().Name.Replace("Behavior", "")));
			}
			return names.Distinct();
		}

		static void Add(List<KeyValuePair<string, MonoBehaviour>> places, string name, MonoBehaviour behaviour)
		{
			if (behaviour != null && behaviour.gameObject.activeInHierarchy && !(behaviour is TargetAreaBehavior && ((TargetAreaBehavior)behaviour).Context == null)) {
				places.Add(new KeyValuePair<string, MonoBehaviour>(name, behaviour));
			}
		}

		static string AreaOwner(List<KeyValuePair<string, MonoBehaviour>> places, PlayableAreaBehavior area)
		{
			for (Transform t = area.transform.parent; t != null; t = t.parent) {
				foreach (KeyValuePair<string, MonoBehaviour> place in places) {
					if (place.Value.transform == t) {
						return place.Key;
					}
				}
				PlayerBehavior pb = t.GetComponent<PlayerBehavior>();
				if (pb != null && pb.PlayerModel != null) {
					return Name(pb.PlayerModel);
				}
			}
			return "board";
		}

		static string Pile(string pile, IEnumerable<ICard> cards, bool shown)
		{
			ICard[] list = cards.Where(c => c != null).ToArray();
			return list.Length == 0 ? "" : " " + pile + " " + (shown ? string.Join(", ", list.Select(c => c.Type)) : list.Length.ToString()) + ";";
		}

		// The place the words name: every word in the place's name, in order (a word may be shortened, a number
		// may not); the player with perspective's
		// places first, then the shortest name. Null, with the reason printed, when none or several fit.
		internal static MonoBehaviour Find(IEnumerable<string> words)
		{
			string[] asked = words.Select(w => w.ToLowerInvariant()).ToArray();
			List<KeyValuePair<string, MonoBehaviour>> places = Places();
			List<KeyValuePair<string, MonoBehaviour>> fits = places.Where(p => Fits(p.Key.ToLowerInvariant().Split(' '), asked)).ToList();
			if (fits.Count == 0) {
				Console.WriteLine("  nothing on the board is called that");
				return null;
			}
			string mine = GameBehavior.Instance != null && GameBehavior.Instance.MatchModel != null ? Name(CameraBehavior.Instance.PlayerWithPerspective) + " " : "\n";
			if (fits.Any(p => p.Key.StartsWith(mine, StringComparison.Ordinal))) {
				fits = fits.Where(p => p.Key.StartsWith(mine, StringComparison.Ordinal)).ToList();
			}
			int shortest = fits.Min(p => p.Key.Split(' ').Length);
			fits = fits.Where(p => p.Key.Split(' ').Length == shortest).ToList();
			if (fits.Count > 1) {
				Console.WriteLine("  which one? " + string.Join(", ", fits.Select(p => p.Key)));
				return null;
			}
			Console.WriteLine("  " + fits[0].Key);
			return fits[0].Value;
		}

		static bool Fits(string[] name, string[] asked)
		{
			int at = 0;
			foreach (string word in name) {
				if (at < asked.Length && (word == asked[at] || !char.IsDigit(asked[at][0]) && word.StartsWith(asked[at], StringComparison.Ordinal))) {
					at++;
				}
			}
			return at == asked.Length;
		}

		// The state of play: the interaction state and its label, then each player's piles.
		internal static void Show()
		{
			GameBehavior game = GameBehavior.Instance;
			IMatch match = game == null ? null : game.MatchModel;
			if (match == null) {
				// Holders that every card shares say nothing here.
				var groups = Places().GroupBy(p => p.Key.Substring(0, p.Key.LastIndexOf(' '))).ToList();
				int shared = groups.Count == 0 ? 0 : Enumerable.Range(0, groups.Min(g => g.Key.Split(' ').Length - 1))
					.TakeWhile(w => groups.All(g => g.Key.Split(' ')[w] == groups[0].Key.Split(' ')[w])).Count();
				var cards = groups.Select(g => string.Join(" ", g.Key.Split(' ').Skip(shared)) + (g.Count() > 1 ? " x" + g.Count() : "")).ToArray();
				if (cards.Length > 0) {
					Console.WriteLine("  cards: " + string.Join(", ", cards));
				}
				return;
			}
			UserInteractionBehaviour interaction = UnityEngine.Object.FindObjectOfType<UserInteractionBehaviour>();
			if (interaction != null && interaction.CurrentState != null) {
				Console.WriteLine("  state: " + interaction.CurrentState.GetType().Name);
			}
			InGameControlManager buttons = InGameControlManager.Instance;
			switch (buttons.GetButtonState()) {
			case InGameControlState.SingleButton:
				Console.WriteLine("  button: " + buttons.GetSingleLabel() + (buttons.GetSingleEnabled() ? "" : " (disabled)"));
				break;
			case InGameControlState.DoubleButtons:
				Console.WriteLine("  buttons: " + buttons.GetConfirmLabel() + (buttons.GetConfirmEnabled() ? "" : " (disabled)")
					+ ", " + buttons.GetCancelLabel() + (buttons.GetCancelEnabled() ? "" : " (disabled)"));
				break;
			case InGameControlState.ActionButtons:
				Console.WriteLine("  buttons: attack, train, tower");
				break;
			}
			IPlayer me = CameraBehavior.Instance.PlayerWithPerspective;
			IPlayer current = match.CurrentPlayer();
			List<KeyValuePair<string, MonoBehaviour>> places = Places();
			IPlayer[] owners = Owners(match).ToArray();
			foreach (IPlayer p in owners) {
				string text = Name(p) + (p == me ? " (you)" : p.IsAIPlayer ? " (computer)" : "") + (p == current ? ", to play" : "")
					+ (match.DeadPlayers.Contains(p) ? ", out" : "") + ":";
				text += Pile("hand", p.Hand, p == me) + Pile("armies", p.ArmyHand, p == me);
				for (int i = 0; i < p.Fiefs.Count; i++) {
					text += Pile("fief " + (i + 1), Fief(p.Fiefs[i]), true);
				}
				for (int i = 0; i < p.ArmyLeaders.Count; i++) {
					text += Pile("army " + (i + 1), Army(p.ArmyLeaders[i]), true);
				}
				text += Pile("towers", p.Towers, true) + Pile("banners", p.BannersContainer.BannerCards, true) + Pile("joust", p.JoustCards, true);
				text += (p.DiscardPile.Count > 0 ? " discard " + p.DiscardPile.Count + ";" : "") + (p.Deck != null ? " deck " + p.Deck.Cards.Count : "");
				Console.WriteLine("  " + text.TrimEnd(';'));
			}
			string[] rest = places.Where(x => !owners.Any(p => x.Key.StartsWith(Name(p) + " ", StringComparison.Ordinal))
				|| x.Key.EndsWith(" area", StringComparison.Ordinal) || x.Key.EndsWith(" target", StringComparison.Ordinal))
				.Select(x => x.Key).ToArray();
			if (rest.Length > 0) {
				Console.WriteLine("  also: " + string.Join(", ", rest));
			}
		}
	}
}
