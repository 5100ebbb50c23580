/*
 * Saves and loads custom decks as one-line CSV files in Unity's persistent data folder, with one
 * file per deck named after the deck. A file holds the deck name, the upload flag, then each
 * card's type name. Loading parses the text with SharedDeckIOHelpers.DeckFromString, then sets the
 * name from the filename and lastSavedDate from the file's write time. Listing, loading all and
 * deleting all work from the .csv files found in that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

public class DeckIOHelpers {
    private static string FilePath = Application.persistentDataPath + "/";
    
    public static string SerializedStringForDeck(IFiniteDeck deck)
    {
        // Example: a deck named Red, not uploaded, with two Castle cards gives
        // "Red,False,Castle,Castle", and TrimEnd removes the comma after the last card. The
        // foreach casts each card to Card, so any other ICard type throws.
        string result = deck.Name;
        result += ",";
        result += deck.hasBeenUploadedToServer.ToString();
        result += ",";
        foreach (Card c in deck.Cards) {
            string type = c.Type.ToString();
            result += type;
            result += ",";
        }
        result = result.TrimEnd(',');
        return result;
    }

    /// <summary> Returns a deck with previously used name filename if such a deck is available, otherwise returns null</summary>
    public static IFiniteDeck GetDeckWithName(string filename)
    {
        if (!DeckExists(filename)) {
            return null;
        }
        string serialized = File.ReadAllText(FullDeckPathForFilename(filename));
        IFiniteDeck result = SharedDeckIOHelpers.DeckFromString(serialized);
        result.Name = filename;

        result.lastSavedDate =  Directory.GetLastWriteTime(FullDeckPathForFilename(filename));
        return result;
    }
    
    /// <summary>
    /// Returns baseName when no file uses it, otherwise the first free "baseName N" counting up
    /// from 2. Example: with "Deck" and "Deck 2" already saved, "Deck" gives "Deck 3".
    /// </summary>
    public static string NextAvailableDeckName(string baseName ="")
    {
        if (File.Exists(FullDeckPathForFilename(baseName))) {
            int i = 2;
            while (File.Exists(FullDeckPathForFilename(baseName + " " + i))) {
                i++;
            }
            return (baseName + " " + i);
        }
        return baseName;
    }
    
    public static void SaveDeck(IFiniteDeck deck)
    {
        if (deck.Name == null) {
            deck.Name = NextAvailableDeckName();
        }
        string path = FullDeckPathForFilename(deck.Name);
        LogHelper.Log("saving to file " + path);
        // WriteAllText replaces any existing file with the same name.
        File.WriteAllText(path,SerializedStringForDeck(deck));
    }
    
    public static bool DeckExists(string filename)
    {
        return File.Exists(FullDeckPathForFilename(filename));
    }
    
    public static void DeleteDeckWithName(string filename)
    {
        if (!DeckExists(filename)) {
            throw new Exception("trying to delete deck that doesn't exist");
        }
        File.Delete(FullDeckPathForFilename(filename));
    }
    
    public static string[] SavedDeckNames()
    {
        string[] fileNames = Directory.GetFiles(FilePath , "*.csv");
        string[] result = new string[fileNames.Length];
        for (int i = 0; i < fileNames.Length;i++) {
            string filename = fileNames[i];
            result[i] = Path.GetFileNameWithoutExtension(filename);
        }       
        return result;
    }
    
    public static List<IFiniteDeck> GetAllSavedDecks()
    {
        List<IFiniteDeck> result = new List<IFiniteDeck>();
        List<string> strings = new List<string>(SavedDeckNames());
        foreach (string s in strings) {
            // Each name is loaded again through GetDeckWithName, so the result holds one deck for
            // each .csv file in the folder.
            result.Add(GetDeckWithName(s));
        }
        return result;
    }

    private static string FullDeckPathForFilename(string filename)
    {
        return FilePath +filename +".csv";
    }
    public static void DeleteAllCustomDecks()
    {
        string[] savedDeckNames = SavedDeckNames();
        foreach(string s in savedDeckNames)
        {
            DeleteDeckWithName(s);
        }
    }
   
}
