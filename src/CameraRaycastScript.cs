/*
 * Each frame, casts a ray along the camera's forward direction and tints the cursor sprite green
 * when the ray lands on a body carrying one of six interactive behaviours, or black otherwise. On
 * a Space key press it forwards a click to the first matching behaviour. A hit only counts when
 * its collider has an attached rigidbody, and components are looked up on the rigidbody's object.
 */
using UnityEngine;

public class CameraRaycastScript : MonoBehaviour {
	public SpriteRenderer cursor;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Reset to black every frame, so the cursor stays green only while something interactive
		// is under it.
		cursor.color = new Color(0f,0f,0f); // set cursor color

		Vector3 castDir = transform.forward * 100;
		Vector3 origin = transform.position;
		
		RaycastHit raycast;

		int guiLayer = LayerMask.NameToLayer("GUI");
		Debug.Log(guiLayer);
		// Turns the layer index into a one-bit mask; inverted in the raycast below, it lets the
		// ray hit every layer except GUI (layer 5 becomes 32, and ~32 clears only that bit).
		guiLayer = (1 << guiLayer);

		if(Physics.Raycast(origin, castDir, out raycast, Mathf.Infinity, ~guiLayer) && raycast.collider != null && raycast.rigidbody != null && raycast.rigidbody.gameObject != null) {

			Debug.LogWarning ("Hit - "+raycast.rigidbody.gameObject.name);

			// Cursor is over a clickable object. Do something special
			if (raycast.rigidbody.gameObject.GetComponent<CardBehavior>() != null){ 
				cursor.color = new Color(0f,1f,0f); // change cursor color
			}
			else if (raycast.rigidbody.gameObject.GetComponent<CardCubeBehavior>() != null){ 
				cursor.color = new Color(0f,1f,0f); // change cursor color
			}
			else if (raycast.rigidbody.gameObject.GetComponent<PlayableAreaBehavior>() != null){ 
				cursor.color = new Color(0f,1f,0f); // change cursor color
			}else if (raycast.rigidbody.gameObject.GetComponent<DeckBehavior>() != null){ 
				cursor.color = new Color(0f,1f,0f); // change cursor color
			}else if (raycast.rigidbody.gameObject.GetComponent<FiniteDeckBehavior>() != null){ 
				cursor.color = new Color(0f,1f,0f); // change cursor color
			}else if (raycast.rigidbody.gameObject.GetComponent<InGameButtonPanelBehavior>() != null){ 
				cursor.color = new Color(0f,1f,0f); // change cursor color
			}
            
			// Space acts as the click, and the checks run in the same order as the colour checks,
			// so only the first matching behaviour receives it.
			if (Input.GetKeyDown(KeyCode.Space)){
				if (raycast.rigidbody.gameObject.GetComponent<CardBehavior>() != null){ 
					raycast.rigidbody.gameObject.GetComponent<CardBehavior>().OnClick();
				}
				else if (raycast.rigidbody.gameObject.GetComponent<CardCubeBehavior>() != null){ 
					raycast.rigidbody.gameObject.GetComponent<CardCubeBehavior>().OnClick();
				}
                else if (raycast.rigidbody.gameObject.GetComponent<PlayableAreaBehavior>() != null){ 
					raycast.rigidbody.gameObject.GetComponent<PlayableAreaBehavior>().OnClick();
				}
                else if (raycast.rigidbody.gameObject.GetComponent<DeckBehavior>() != null){ 
					raycast.rigidbody.gameObject.GetComponent<DeckBehavior>().OnClick();
				}
                else if (raycast.rigidbody.gameObject.GetComponent<FiniteDeckBehavior>() != null){ 
					raycast.rigidbody.gameObject.GetComponent<FiniteDeckBehavior>().OnClick();
				}else if (raycast.rigidbody.gameObject.GetComponent<InGameButtonPanelBehavior>() != null){ 
					InGameButtonPanelBehavior temp = raycast.rigidbody.gameObject.GetComponent<InGameButtonPanelBehavior>();
					// Passes the object whose collider was hit, which can be a child of the
					// rigidbody's object, so the panel can tell which button was struck.
					temp.UnknownButtonPressed(raycast.collider.gameObject);
				}
				
			}
			
		}
	}
}
