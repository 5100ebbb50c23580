/*
 * Chat host for a match: holds the chat table, message list and chat webservice, supplies the
 * match identifier, player name lookups and refresh delay, and receives polled and sent messages.
 */
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;

public interface IGameChatDelegate
{
    GameChatTableBehavior GameChatTable { get; set; }
    List<MatchMessage> GameChatMessages { get; set; }

    string GetMatchServiceIdentifier();
    string GetEnclosedNameForPlayer(string serviceIdentifier);

    void DidToggleChatTable(bool isChatMode);

    GameChatWebserviceBehavior GameChatWebservice { get; set; }
    float GetRefreshDelay();
    void DidReceiveGameChatMessages(List<MatchMessage> newMessages, bool wasFirstPoll);
    void DidSendGameChatMessage(MatchMessage message);

    bool ContainsPlayerInfo(string serviceIdentifier);
}
