using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using CymeMex.Models.v1;
using CymeMex.Models.DTO.v1;

/// <summary>
/// Base for the deck menus: keeps the local deck store in step with the server's favorited decks
/// before a subclass fills its table through ReloadData.
/// </summary>
public class DeckMenuBehavior : PanelControllerBehavior
{
    /// <summary>
    /// One retry only: the first failed download calls GetCloudDecks again, and the second failure
    /// falls back to treating every deck as local.
    /// </summary>
    private const int MaxFailures = 1;
    private int getDecksAttempts = 0;
    /// <summary>
    /// Sort order: uploaded (favorited) decks first, then newest lastSavedDate first within each
    /// group. For example, an uploaded deck saved last week still comes before a local deck saved
    /// today.
    /// </summary>
    protected Comparison<IFiniteDeck> deckSort = (deck1, deck2) =>
    {
        int retValue = 0;
        if (deck1.hasBeenUploadedToServer == deck2.hasBeenUploadedToServer)
        {
            retValue = deck2.lastSavedDate.CompareTo(deck1.lastSavedDate);
        }
        else
        {
            retValue = deck1.hasBeenUploadedToServer ? -1 : 1;
        }
        return retValue;
    };

    public void GetCloudDecks()
    {
        //Download player decks from our backend
        OrtusProgressHUD.Instance.ShowProgressHUD("Updating Decks");
        var getDecksRequest = CymeMex.Webservice.HTTPRequestBuilder.GetDecks
        (

            CymeMexSettings.Instance.AuthToken,
            (request) => { GetDecksDidSucceed(request); },
            (request) => { GetDecksDidFail(request); }
        );

        CymeMex.Webservice.InternetCheckerBehavior.Instance.QueueRequest(getDecksRequest);
        Debug.Log("Getting cloud decks");
    }
	
    /// <summary>
    /// Reconciles by deck name, so names are the identity shared with the server. The local decks
    /// are pruned first, then the cloud copies are written over them or beside them.
    /// </summary>
    private void GetDecksDidSucceed(CymeMex.Webservice.ORHTTPRequest<DTOList<DTODeck>> request)
    {
        DTOList<DTODeck> serverDecks = request.MappingResult.Payload;    
        
        List<IFiniteDeck> localDecks = DeckIOHelpers.GetAllSavedDecks();
        List<IFiniteDeck> cloudDecks = new List<IFiniteDeck>();

        //Go over all the decks downloaded from the server, and hydrate them
        foreach (DTODeck dtoDeck in serverDecks)
        {
            IFiniteDeck hydratedDeck = SharedDeckIOHelpers.DeckFromString(dtoDeck.Content);
            hydratedDeck.hasBeenUploadedToServer = true;
            hydratedDeck.lastSavedDate = dtoDeck.LastUpdatedDate;
            cloudDecks.Add(hydratedDeck);
        }

        //this should always start with local decks, and update towards cloud decks

        //Go over the decks in the local store, and delete any decks that are no longer online
        for (int i = localDecks.Count - 1; i >= 0; --i)
        {
            var deck = localDecks[i];
            // Only decks once uploaded are pruned; a deck that was never uploaded is kept even
            // when the server has nothing by that name.
            if (deck.hasBeenUploadedToServer)
            {
                //if the deck is stored online, check to see if the deck is no longer available online. If so then delete the deck from our local store
                if (!cloudDecks.Any(x => x.Name.Equals(deck.Name)))
                {
                    localDecks.Remove(deck);
                    DeckIOHelpers.DeleteDeckWithName(deck.Name);
                    Debug.Log("Pruning local cloud decks");
                }
            }
        }

        //for every deck dowloaded from the cloud, visit its corresponding local deck and replace it carefully to preserve the dates
        foreach (IFiniteDeck hydratedDeck in cloudDecks)
        {
            //Check to see if a local deck exists to update, else create it
            if (localDecks.Any(x => x.Name.Equals(hydratedDeck.Name)))
            {
                // Cannot be null here, because the Any check just above found a deck with this
                // name.
                IFiniteDeck localDeck = localDecks.FirstOrDefault(x => x.Name.Equals(hydratedDeck.Name));

                //Is the local deck one of the cloud decks? then overwrite
                if(localDeck.hasBeenUploadedToServer)
                {
                    DeckIOHelpers.SaveDeck(hydratedDeck);
                    Debug.Log("Saving the cloud deck over the local cloud deck");
                }
                else
                {
                    //if the decks are not equal, then we need to update it accordingly
                    if (!DeckExtension.AreDecksDeeplyEqual(hydratedDeck, localDeck))
                    {
                        //if the cloud deck is older than the local deck, then they are unrelated, so replicate the local deck with the cloud deck names
                        if (hydratedDeck.lastSavedDate.CompareTo(localDeck.lastSavedDate) < 0)
                        {
                            // Renaming before both saves keeps the newer local content under a new
                            // name, so saving the cloud deck under the original name does not
                            // overwrite it.
                            localDeck.Name = localDeck.Name + " (Local)";
                            DeckIOHelpers.SaveDeck(localDeck);
                            DeckIOHelpers.SaveDeck(hydratedDeck);
                            Debug.Log("Creating a copy of the local deck, saving the cloud deck");
                        }
                        else //if the local deck is older than the cloud deck, then update the deck with the content that is cloud-y
                        {
                            DeckIOHelpers.SaveDeck(hydratedDeck);
                            Debug.Log("Saving the cloud deck over the local deck");
                        }
                    }
                }
            }
            else
            {
                //Make the local deck a clone of the cloud deck because it does not exist locally
                DeckIOHelpers.SaveDeck(hydratedDeck);
                Debug.Log("Saving the cloud deck locally");
            }
        }

        // The sync flag is cleared only on success, so a failed download is retried the next time
        // the panel appears.
        ReloadData();
        OrtusProgressHUD.Instance.HideProgressHUD();
        CymeMexSettings.Instance.ShouldSyncCloudDecks = false;
    }

    private void GetDecksDidFail(CymeMex.Webservice.ORHTTPRequest<DTOList<DTODeck>> request)
    {
        // getDecksAttempts is never reset, so after one retry every later failure on this instance
        // goes straight to the fallback branch.
        if (getDecksAttempts < MaxFailures)
        {
            getDecksAttempts++;
            GetCloudDecks();
            return;
        }
        else
        {
            // With the server unreachable, favorite markers are cleared so every deck is shown and
            // kept as a plain local deck.
            CleanCloudDecks();
            ReloadData();
            OrtusProgressHUD.Instance.HideProgressHUD();

            // A missing connection is expected here and shows no alert; other failures do.
            if (!request.GetOutcomeType().Equals(RequestOutcomeType.NoInternet))
            {
                request.TryHandleFailureWithAlerts();
            }
        }
    }

    /// <summary>
    /// Clears the uploaded flag on every saved deck and rewrites only the decks that had it set.
    /// </summary>
    protected void CleanCloudDecks()
    {
        foreach (var deck in DeckIOHelpers.GetAllSavedDecks())
        {
            if (deck.hasBeenUploadedToServer)
            {
                deck.hasBeenUploadedToServer = false;
                DeckIOHelpers.SaveDeck(deck);
            }
        }
    }


    /// <summary>
    /// Hook for subclasses to rebuild their tables once the deck store is current; this base class
    /// does nothing.
    /// </summary>
    protected virtual void ReloadData()
    {
    }

    public override void panelWillAppear(bool animated)
    {
        // Syncs only while the flag is set and the account may hold cloud decks; otherwise any old
        // favorite markers are cleared.
        if (CymeMexSettings.Instance.ShouldSyncCloudDecks)
        {
            //Get decks from the server
            if (CymeMexSettings.Instance.IsLoggedIn && CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled)
            {
                GetCloudDecks();
            }
            else
            {
                CleanCloudDecks();
                ReloadData();
            }
        }
        else
        {
            //Don't bother getting decks you already have them
            ReloadData();
        }

        //Create the GameObject that is the Deck Builder that is loaded into every DeckSelectionMenu (just one), if it does not exist yet
        if (DeckBuilderContainer.Instance == null)
        {
            Instantiate(Resources.Load("Prefabs/DeckBuilder"), Vector3.zero, Quaternion.identity);
        }
    }

    public override void panelDidAppear(bool animated)
    {
    }

    protected void DestroyDeckBuilderPrefab()
    {
        //Destroy the container for the deck builder, which will free up all the memory and objects
        if (DeckBuilderContainer.Instance != null)
        {
            Destroy(DeckBuilderContainer.Instance.gameObject);
        }
    }
}
