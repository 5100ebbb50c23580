/*
 * Holds the scene's deck builder object and card sprite panel. Instance searches the scene on
 * every access.
 */
using UnityEngine;

public class DeckBuilderContainer : MonoBehaviour {

	public UIPanel cardSpritePanel;
	
	public GameObject deckBuilderObject;
    public static DeckBuilderContainer Instance {
        get {
            return FindObjectOfType<DeckBuilderContainer>();
        }
    }
}
