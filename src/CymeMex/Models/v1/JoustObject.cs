/*
 * Tracks one joust: for each player it records the ante card, the tilter card with its origin, an
 * optional opt-out card and, once dealt, a poker hand, plus the declarer and the current winner.
 * Entering tilters through SetTilterOriginPairForPlayer decides who joins and provisionally sets
 * the winner. GeneratePokerHands then deals each jousting player two cards from the match's shared
 * joust deck on top of their tilter, breaks ties with further draws and records the final winner;
 * SetPokerHands installs given hands and a chosen winner instead. JoustingPlayers fixes the turn
 * order, starting after the declarer. After DecodeWithArchive, LinkWithMatch rekeys every
 * dictionary to the players the linker resolves.
 */
using System.Collections.Generic;
using CymeMex.Utilities.Shared;
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1 {
    [System.Serializable]
    public class JoustObject : IJoustObject, IMatchLinkable, IModelArchivable {
        /// <summary>
        /// Each dictionary is keyed by player, so a player holds at most one ante, one tilter, one
        /// opt-out card and one hand; setting a value again overwrites it.
        /// </summary>
        private Dictionary<IPlayer, ICard> playerAnteDictionary;
        private Dictionary<IPlayer, CardOriginPair> playerTilterDictionary;
        /// <summary>
        /// Values may be null; OptOutCardForPlayer returns null both for a stored null and for a
        /// player never set.
        /// </summary>
        private Dictionary<IPlayer, ICard> playerOptOutDictionary;
        private Dictionary<IPlayer, JoustPokerHand> playerPokerHandDictionary;

        public JoustObject(IMatch match, IPlayer joustDeclarer) {
            this.Match = match;
            this.JoustDeclarer = joustDeclarer;
            this.playerAnteDictionary = new Dictionary<IPlayer, ICard>();
            this.playerTilterDictionary = new Dictionary<IPlayer, CardOriginPair>();
            this.playerOptOutDictionary = new Dictionary<IPlayer, ICard>();
            this.playerPokerHandDictionary = new Dictionary<IPlayer, JoustPokerHand>();
            this.WinningPlayer = null;
        }

        /// <summary>
        /// Leaves every dictionary null, so DecodeWithArchive must run before any other member.
        /// </summary>
        public JoustObject(ModelArchive archive) {
        }

        //Standard members
        public IMatch Match { 
            get; set;
        }

        public IPlayer JoustDeclarer {
            get; set;
        }

        public IPlayer WinningPlayer {
            get; set;
        }
        
        /// <summary>
        /// Snapshot of the ante values; later SetAnteForPlayer calls do not change an already
        /// returned list.
        /// </summary>
        public ReadOnlyCollection<ICard> PlayerAntes {
            get {
                return new List<ICard>(this.playerAnteDictionary.Values).AsReadOnly();
            }
        }

        /// <summary>
        /// Unwraps each tilter pair to its card, failing with NullReferenceException if any pair
        /// holds no card.
        /// </summary>
        public ReadOnlyCollection<ICard> PlayerTilters {
            get {
                List<ICard> cards = new List<ICard>();
                foreach (CardOriginPair pair in this.playerTilterDictionary.Values) {
                    if (pair.Card == null) {
                        throw new System.NullReferenceException("Player tilter dictionary values contains a null card");
                    }
                    cards.Add(pair.Card);
                }

                return cards.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ICard> OptOutCards {
            get {
                return new List<ICard>(playerOptOutDictionary.Values).AsReadOnly();
            }
        }

        /// <summary>
        /// Keys ad, td, od, pd, m, jd and p must match those read by DecodeWithArchive.
        /// </summary>
        public void EncodeWithArchive(ModelArchive archive){
            archive.EncodeComplexDictionaryForKey<IPlayer, ICard>(@"ad", this.playerAnteDictionary);
            archive.EncodeComplexDictionaryForKey<IPlayer, CardOriginPair>(@"td", this.playerTilterDictionary);
            archive.EncodeComplexDictionaryForKey<IPlayer, ICard>(@"od", this.playerOptOutDictionary);
            archive.EncodeComplexDictionaryForKey<IPlayer, JoustPokerHand>(@"pd", this.playerPokerHandDictionary);

            archive.EncodeEncodableModelForKey(@"m", this.Match);
            archive.EncodeEncodableModelForKey(@"jd", this.JoustDeclarer);
            archive.EncodeEncodableModelForKey(@"p", this.WinningPlayer);
        }

        public void DecodeWithArchive(ModelArchive archive){
            this.playerAnteDictionary = archive.DecodeComplexDictionaryForKey<IPlayer, ICard>(@"ad");
            this.playerTilterDictionary = archive.DecodeComplexDictionaryForKey<IPlayer, CardOriginPair>(@"td");
            this.playerOptOutDictionary = archive.DecodeComplexDictionaryForKey<IPlayer, ICard>(@"od");
            this.playerPokerHandDictionary = archive.DecodeComplexDictionaryForKey<IPlayer, JoustPokerHand>(@"pd");

            this.Match = (IMatch)archive.DecodeEncodableModelForKey(@"m");
            this.JoustDeclarer = (IPlayer)archive.DecodeEncodableModelForKey(@"jd");
            this.WinningPlayer = (IPlayer)archive.DecodeEncodableModelForKey(@"p");
        }
        
        /// <summary>
        /// Each dictionary is rebuilt rather than edited because its keys are replaced with the
        /// linker's players, and a dictionary cannot be modified while its Keys are being
        /// enumerated. Ante and opt-out cards are resolved through FindCard, while tilter pairs and
        /// poker hands are linked in place and carried over.
        /// </summary>
        public virtual void LinkWithMatch(MatchLinker linker) {
            Dictionary<IPlayer, ICard> newPlayerAnteDictionary = new Dictionary<IPlayer, ICard>();
            
            foreach (IPlayer key in this.playerAnteDictionary.Keys) {
                newPlayerAnteDictionary[linker.FindPlayer(key)]
                  = linker.FindCard(this.playerAnteDictionary[key]);
            }
            playerAnteDictionary = newPlayerAnteDictionary;

            Dictionary<IPlayer, CardOriginPair> newPlayerTilterDictionary
                                              = new Dictionary<IPlayer, CardOriginPair>();
            
            foreach (IPlayer key in this.playerTilterDictionary.Keys) {
                CardOriginPair pair = this.playerTilterDictionary[key];
                pair.LinkWithMatch(linker);
                newPlayerTilterDictionary[linker.FindPlayer(key)] = pair;
            }
            playerTilterDictionary = newPlayerTilterDictionary;
            
            Dictionary<IPlayer, ICard> newPlayerOptOutDictionary
                                     = new Dictionary<IPlayer, ICard>();
            
            foreach (IPlayer key in this.playerOptOutDictionary.Keys) {
                newPlayerOptOutDictionary[linker.FindPlayer(key)]
                  = linker.FindCard(this.playerOptOutDictionary[key]);
            }
            playerOptOutDictionary = newPlayerOptOutDictionary;
            
            Dictionary<IPlayer, JoustPokerHand> newPlayerPokerHandDictionary
                                              = new Dictionary<IPlayer, JoustPokerHand>();
            
            foreach (IPlayer key in this.playerPokerHandDictionary.Keys) {
                JoustPokerHand hand = this.playerPokerHandDictionary[key];
                hand.LinkWithMatch(linker);
                newPlayerPokerHandDictionary[linker.FindPlayer(key)] = hand;
            }
            playerPokerHandDictionary = newPlayerPokerHandDictionary;
            
            this.Match = linker.Match;
            this.JoustDeclarer = linker.FindPlayer(this.JoustDeclarer);
            this.WinningPlayer = linker.FindPlayer(this.WinningPlayer);
        }
        
        /// <summary>
        /// Runs before the new tilter is stored, so Count is the number of players already in. The
        /// first player to enter becomes the provisional winner, the second clears it to null, and
        /// later entries leave it null; a player replacing their own tilter changes nothing.
        /// Example: A enters at Count 0 and WinningPlayer becomes A; B enters at Count 1 and it
        /// becomes null.
        /// </summary>
        private void UpdateWinnerWithEnteringPlayer(IPlayer player) {
            if (playerTilterDictionary.ContainsKey(player)) {
                return;
            }

            if (playerTilterDictionary.Count == 0) {
                this.WinningPlayer = player;
            } else if (playerTilterDictionary.Count >= 1) {
                this.WinningPlayer = null;
            }
        }
        
        /// <summary>
        /// The winner update must come before the store: stored first, the entering player would
        /// already be a key and the winner would never change.
        /// </summary>
        public void SetTilterOriginPairForPlayer(IPlayer player,
                            CardOriginPair pair)
        {
            UpdateWinnerWithEnteringPlayer(player);
            playerTilterDictionary[player] = pair;
        }

        public void SetAnteForPlayer(IPlayer player, ICard anteCard)
        {
            playerAnteDictionary[player] = anteCard;
        }

        public void SetOptOutCardForPlayer(IPlayer player, ICard bannerCardOrNull)
        {
            playerOptOutDictionary[player] = bannerCardOrNull;
        }
            
        /// <summary>
        /// Returns null when the player has no tilter; JoustingPlayers uses that to decide who
        /// takes part.
        /// </summary>
        public CardOriginPair TilterOriginPairForPlayer(IPlayer player) {
            CardOriginPair result = null;
            playerTilterDictionary.TryGetValue(player, out result);
            return result;
        }

        public ICard AnteForPlayer(IPlayer player) {
            ICard result = null;
            playerAnteDictionary.TryGetValue(player, out result);
            return result;
        }
        
        public ICard OptOutCardForPlayer(IPlayer player) {
            ICard result = null;
            playerOptOutDictionary.TryGetValue(player, out result);
            return result;
        }

        /// <summary>
        /// Whole hand, tilter first, as a read-only view over the hand's own list; a missing hand
        /// or one with fewer than two cards gives an empty list.
        /// </summary>
        public ReadOnlyCollection<ICard> FullPokerCardListForPlayer(IPlayer player){
            JoustPokerHand pokerHand;

            playerPokerHandDictionary.TryGetValue(player, out pokerHand);

            if (pokerHand != null && pokerHand.cardList.Count > 1) {
                return pokerHand.cardList.AsReadOnly();
            } else {
                //NullReferenceException was being thrown here so return empty list
                return new List<ICard>().AsReadOnly();
            }
        }
        
        /// <summary>
        /// Like FullPokerCardListForPlayer but without the tilter at index 0, and as a copy.
        /// Example: a hand of tilter, c1, c2 yields c1, c2.
        /// </summary>
        private ReadOnlyCollection<ICard> PokerCardListForPlayer(IPlayer player) {
            JoustPokerHand pokerHand;
            
            playerPokerHandDictionary.TryGetValue(player, out pokerHand);
            
            if (pokerHand != null && pokerHand.cardList.Count > 1) {
                return pokerHand.cardList.GetRange(1, pokerHand.cardList.Count - 1).AsReadOnly();
            } else {
                //NullReferenceException was being thrown here so return empty list
                return new List<ICard>().AsReadOnly();
            }
        }

        /// <summary>
        /// Maps each jousting player to the cards drawn for them with the tilter left out; a player
        /// without a dealt hand maps to an empty list.
        /// </summary>
        public Dictionary<IPlayer, ReadOnlyCollection<ICard>> PlayerPokerCardDictionary {
            get {
                Dictionary<IPlayer, ReadOnlyCollection<ICard>> dict =
                    new Dictionary<IPlayer, ReadOnlyCollection<ICard>>();

                foreach (IPlayer player in JoustingPlayers) {
                    ReadOnlyCollection<ICard> cardList = PokerCardListForPlayer(player);
                    if (player == null) {
                        throw new System.NullReferenceException("JoustingPlayers contains a null player");
                    }

                    if (cardList == null) {
                        throw new System.NullReferenceException("Poker card list for player is null");
                    }
                    dict.Add(player, cardList);
                }

                return dict;
            }
        }

        /// <summary>
        /// Deals the hands, requires one hand per jousting player, breaks ties, and only then
        /// stores the hands and the winner. The stored hands include any tie-break cards, because
        /// the tie-breaker adds them to the same hand objects held in playerHandDict. Each call
        /// draws two cards per jousting player from the shared joust deck, plus one per tied hand
        /// in each tie-break round.
        /// </summary>
        public void GeneratePokerHands() {
            Dictionary<IPlayer, JoustPokerHand> playerHandDict =
                ThreeCardPlayerHandDictionary();
            
            if (JoustingPlayers.Count != playerHandDict.Count) {
                //Note that this might not be desired when we have non-standard
                //jousts like parlay jousts
                throw new System.Exception("number of jousters is not equal to the number of poker hands");
            }

            KeyValuePair<IPlayer, JoustPokerHand> winningPair
                            = WinningPlayerHandPairAfterBreakingTies(playerHandDict);
            
            this.WinningPlayer = winningPair.Key;
            
            this.playerPokerHandDictionary = playerHandDict;
        }
        
        /// <summary>
        /// Installs supplied hands without drawing or evaluating: each player's cards are placed
        /// after their tilter card, and playerToWin becomes the winner as given. Every key must
        /// already have a tilter, or reading tilterPair.Card raises NullReferenceException.
        /// </summary>
        public void SetPokerHands(Dictionary<IPlayer, List<ICard>> joustHands, IPlayer playerToWin) {

            Dictionary<IPlayer, JoustPokerHand> playerHandDict
                                = new Dictionary<IPlayer, JoustPokerHand>();
                                
            foreach (IPlayer player in joustHands.Keys) {
                CardOriginPair tilterPair = this.TilterOriginPairForPlayer(player);
                ICard tilterCard = tilterPair.Card;
                
                List<ICard> hand = new List<ICard>(){tilterCard};
                hand.AddRange(joustHands[player]);
                
                playerHandDict.Add(player, new JoustPokerHand(hand));
            }
            
            this.WinningPlayer = playerToWin;
            
            this.playerPokerHandDictionary = playerHandDict;
        }

        /*
        Each jousting player's hand starts with their tilter card and is
        filled with two cards drawn from the shared joust deck.
        */
        private Dictionary<IPlayer, JoustPokerHand>
                            ThreeCardPlayerHandDictionary() {
                                
            Dictionary<IPlayer, JoustPokerHand> playerHandDict
                        = new Dictionary<IPlayer, JoustPokerHand>();
                        
            foreach (IPlayer player in this.JoustingPlayers) {
                // JoustingPlayers only lists players with a tilter, so tilterPair is never null
                // here.
                CardOriginPair tilterPair = this.TilterOriginPairForPlayer(player);
                ICard tilterCard = tilterPair.Card;
                
                List<ICard> hand = new List<ICard>(){tilterCard};
                for (int cardIndex = 0; cardIndex < 2; cardIndex ++) {
                    ICard card = this.Match.SharedJoustDeck.PopCard();
                    if (card == null) {
                        throw new System.NullReferenceException("Shared joust deck contains a null card which was just popped");
                    }
                    hand.Add(card);                    
                }
                
                playerHandDict[player] = new JoustPokerHand(hand);
            }
            
            return playerHandDict;
        }
        
        /*
        While several hands tie for the win, each tied hand draws another
        card from the shared joust deck until a single winner remains.
        
        @param playerHandDict dictionary of jousting players and their
                              joust hands
        @return KeyValuePair<IPlayer, JoustPokerHand> the winning Player
                                                      and their
                                                      winning poker hand. 
        */
        private KeyValuePair<IPlayer, JoustPokerHand> WinningPlayerHandPairAfterBreakingTies(Dictionary<IPlayer, JoustPokerHand> dict) {
            // The list WinnerOfHands returns is treated as the tied leaders: while it holds more
            // than one hand, each of those hands draws one card and only they are compared again,
            // so eliminated hands never draw. Example: if A, B and C are dealt and A and B come
            // back together, A and B each draw a card and are re-ranked while C stays out.
            List<JoustPokerHand> hands = JoustPokerHand.WinnerOfHands(new List<JoustPokerHand>(dict.Values));

            while (hands.Count > 1) {
                foreach (JoustPokerHand hand in hands) {
                    ICard card = this.Match.SharedJoustDeck.PopCard();
                    if (card == null) {
                        throw new System.NullReferenceException("Shared joust deck contains a null card which was just popped");
                    }

                    hand.AddCard(card);                    
                }
                hands = JoustPokerHand.WinnerOfHands(hands);
            }
            
            // The winning hand is matched back to its player with Equals, because the tie-breaker
            // works on the same hand objects the dictionary holds.
            foreach (KeyValuePair<IPlayer, JoustPokerHand> pair in dict) {
                if (pair.Value.Equals(hands[0])) {
                    return pair;
                }
            }
            //Should never happen
            return new KeyValuePair<IPlayer, JoustPokerHand>(null, null);
        }
     
        /// <summary>
        /// Rotates Match.Players so the player after the declarer goes first and the declarer last,
        /// then keeps only players with a tilter. Example: players A, B, C, D with declarer B: A
        /// moves to the end giving B, C, D, A, then B moves giving C, D, A, B, and the loop stops.
        /// If the declarer is not among the players, every player is moved once and the original
        /// order is kept.
        /// </summary>
        public ReadOnlyCollection<IPlayer> JoustingPlayers {
            get {
                List<IPlayer> joustingPlayers = new List<IPlayer>();
                
                //Add and break players according to the joust start order
                List<IPlayer> players = new List<IPlayer>(this.Match.Players);
                // Iterates the match's list while editing the separate copy, so removing and
                // re-adding players does not disturb the loop.
                foreach (IPlayer player in this.Match.Players) {
                    //Move player to last position as this is the order
                    //with which the jousts play out
                    players.Remove(player);
                    players.Add(player);

                    if (player.Equals(this.JoustDeclarer)) {
                        break;
                    }
                }
                
                foreach (IPlayer player in players) {
                    if (this.TilterOriginPairForPlayer(player) != null) {
                        if (player == null) {
                            throw new System.NullReferenceException("Can't add a null player");
                        }
                        joustingPlayers.Add(player);
                    }
                }
                return joustingPlayers.AsReadOnly();
            }
        }
        
    }
}
