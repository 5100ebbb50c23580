using System;
using LitJson;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Webservice;

public static class DeckSavingExtension {
	/// <summary>
	/// Remembers the deck as the last selected one and saves it.
	/// If uploaded to server, queues a save to the webservice; otherwise saves it to disk.
	/// </summary>
	/// <param name="deck">Deck.</param>
	public static void SaveDeck(
		this IFiniteDeck deck,
		Action<ORHTTPRequest<JsonData>> success = null,
		Action<ORHTTPRequest<JsonData>> failure = null)
	{
		// Recorded as the last selected deck before saving, whichever save path is taken.
		CymeMexSettings.Instance.LastSelectedDeck = deck;
		if (deck.hasBeenUploadedToServer) {
			var dto = new DTODeck();
			// The server GUID is derived from an MD5 of the deck name, so renaming a deck gives it
			// a different GUID.
			dto.GUID = new Guid(HashTools.MD5(deck.Name)).ToString();
			dto.Content = DeckIOHelpers.SerializedStringForDeck(deck);
			dto.LastUpdatedDate = deck.lastSavedDate;
				
			ORHTTPRequest<JsonData> req = HTTPRequestBuilder.CreateDeck(dto, CymeMexSettings.Instance.AuthToken, success, failure);
			// Queued rather than sent at once; success and failure run when the request completes.
			InternetCheckerBehavior.Instance.QueueRequest(req);
		} else {
			DeckIOHelpers.SaveDeck(deck);
		}
	}
}
