/*
 * Lays a holder's black beads out in up to three rows of four, with an optional white bead kept in
 * the slot after the last black bead. Adds either snap a bead into place or start MoveBead, which
 * slides a helper transform to the slot while bouncing the bead on it and showing that helper's
 * shadow. Removals hand beads back without animation, and DestroyAllBeads queues sink-then-destroy
 * steps with AnimationActionManagerBehavior. Awake must run before any add, since it creates the
 * list, helpers and shadows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeadHolderBehavior : MovableBehavior, IBeadHolderBehavior {
	/// <summary>
	/// Ordered by slot: list index n sits in row n / 4, column n % 4.
	/// </summary>
	private List<MovableBehavior> blackBeads;
	private MovableBehavior whiteBead;

	/// <summary>
	/// One helper and one shadow for each bead colour; the shadow is a child of the helper, so it
	/// travels with a bead carried by MoveBead.
	/// </summary>
	private Transform whiteBeadHelper;
	private Transform whiteBeadShadow;
	private Transform blackBeadHelper;
	private Transform blackBeadShadow;

	public int BlackBeadsCount {
		get {
			return blackBeads.Count;
		}
	}

	public bool ContainsWhiteBead {
		get {
			return whiteBead != null;
		}
	}

	public void Awake() {
		blackBeads = new List<MovableBehavior>();

		whiteBeadHelper = new GameObject().transform;
		whiteBeadHelper.parent = this.transform;
		whiteBeadHelper.name = "WhiteBeadHelper";

		// The shadow sits 2 units above the helper, turned 90° about x, and stays hidden until
		// MoveBead runs.
		GameObject shadow = (GameObject)Instantiate(Resources.Load("Prefabs/BeadShadow"));
		whiteBeadShadow = shadow.GetComponent<Transform>();
		whiteBeadShadow.parent = whiteBeadHelper.transform;
		whiteBeadShadow.localEulerAngles = new Vector3(90f, 0f, 0f);
		whiteBeadShadow.localPosition = Vector3.up * 2f;
		shadow.SetActive(false);

		blackBeadHelper = new GameObject().transform;
		blackBeadHelper.parent = this.transform;
		blackBeadHelper.name = "BlackBeadHelper";

		shadow = (GameObject)Instantiate(Resources.Load("Prefabs/BeadShadow"));
		blackBeadShadow = shadow.GetComponent<Transform>();
		blackBeadShadow.parent = blackBeadHelper.transform;
		blackBeadShadow.localEulerAngles = new Vector3(90f, 0f, 0f);
		blackBeadShadow.localPosition = Vector3.up * 2f;
		shadow.SetActive(false);
	}
		
    private Vector3 WayOffScreenBeadVector() {
    	return new Vector3(0, 0, -30);
	}

    private static Vector3 kRowOneBeadOrigin() {
    	return new Vector3(0, 0, 0);
	}

    private static Vector3 kRowTwoBeadOrigin() {
    	return new Vector3(0, 0, 1);
	}

    private static Vector3 kRowThreeBeadOrigin() {
    	return new Vector3(0, 0, 2);
	}

    private float BeadSpacing() {
    	return 1;
	}

    public void AddBlackBead(MovableBehavior bead, float totalDuration) {
    	// The new bead takes the next free slot; e.g. with five beads held, index 5 gives row 1,
    	// column 1. With twelve already held, index 12 reaches row 3 and throws.
    	int index = blackBeads.Count;
    	OrtusTransform beadTransform = TransformForBeadRowAndColumn(index / 4, index % 4);

		blackBeads.Add(bead);
		bead.transform.parent = this.transform;
    			
		if (totalDuration > 0) {
			StartCoroutine(MoveBead(blackBeadHelper, bead, beadTransform.Position, totalDuration, 2f));
		}
		else {
			bead.transform.localPosition = beadTransform.Position;
		}

		// The white bead follows the last black bead, so it moves one slot on after each black
		// add, through MoveBead even when totalDuration is 0.
		if (whiteBead != null) {
			StartCoroutine(MoveBead(whiteBeadHelper, whiteBead, WhiteBeadDisplayedLocalPosition().Position, totalDuration, 0.5f));
		}
	}

    public void AddWhiteBead(MovableBehavior bead, float totalDuration) {
		whiteBead = bead;
		bead.transform.parent = this.transform;

		if(totalDuration > 0) {
			StartCoroutine(MoveBead(whiteBeadHelper, bead, WhiteBeadDisplayedLocalPosition().Position, totalDuration, 2f));
		}
		else {
			bead.transform.localPosition = WhiteBeadDisplayedLocalPosition().Position;
		}
	}

	/// <summary>
	/// The helper starts at the bead's local position and the bead is parented to it, so tweening
	/// the helper carries the bead to endPosition. A second tween lifts the bead to height and back
	/// over two ping-pong halves of the duration, so the arc lands with the slide. Only after both
	/// finish is the bead returned to this holder and the shadow hidden.
	/// </summary>
	private IEnumerator MoveBead(Transform beadHelper, MovableBehavior bead, Vector3 endPosition, float totalDuration, float height) {
		if (beadHelper == whiteBeadHelper) {
			whiteBeadShadow.gameObject.SetActive(true);
		}
		else {
			blackBeadShadow.gameObject.SetActive(true);
		}

		beadHelper.localPosition = bead.transform.localPosition;

		bead.transform.parent = beadHelper;

		GoTweenConfig config = new GoTweenConfig();
		config.localPosition(endPosition);

		GoTween positionTween = Go.to(beadHelper, totalDuration, config);

		config.clearProperties();
		config.localPosition(Vector3.up * height);
		config.setEaseType(GoEaseType.QuadOut);
		config.iterations = 2;
		config.loopType = GoLoopType.PingPong;

		GoTween heightTween = Go.to(bead.transform, totalDuration / 2, config);

		yield return StartCoroutine(positionTween.waitForCompletion());
		yield return StartCoroutine(heightTween.waitForCompletion());
		bead.transform.parent = this.transform;

		if (beadHelper == whiteBeadHelper) {
			whiteBeadShadow.gameObject.SetActive(false);
		}
		else {
			blackBeadShadow.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Returns null when no white bead is held; otherwise clears the reference, so
    /// ContainsWhiteBead turns false, and hands the bead back without animating it.
    /// </summary>
    public MovableBehavior RemoveWhiteBead(float duration) {
		if(whiteBead == null) {
			return null;
		}

		MovableBehavior removedWhiteBead = whiteBead;

    	if(whiteBead.transform.parent.Equals(this)) {
			whiteBead.transform.parent = null;			
		}

		whiteBead = null;
		return removedWhiteBead;
	}

    /// <summary>
    /// Takes the most recently added black bead, or returns null when there is none.
    /// </summary>
    public MovableBehavior RemoveBlackBead(float totalDuration) {
		if(blackBeads.Count == 0) {
			return null;
		}

		MovableBehavior blackBead = blackBeads[blackBeads.Count - 1];
		blackBeads.Remove(blackBead);

		if(blackBead.transform.parent.Equals(this)) {
			blackBead.transform.parent = null;			
		}

		return blackBead;
	}

	public void DestroyAllBeads(float totalDuration) {
		var animationActions = new List<AnimationAction>();

		// Iterates a copy because the live list is cleared before the queued actions run; counts
		// read zero at once while beads are still sinking.
		List<MovableBehavior> allBlackBeads = new List<MovableBehavior>(blackBeads);
		foreach(MovableBehavior bBead in allBlackBeads) {

			// Per-iteration copy, so each closure captures its own bead.
			MovableBehavior localBlackBead = bBead;
			animationActions.Add(new AnimationAction(0, 1, duration => {
				localBlackBead.SetLocalPositionAndRotation(localBlackBead.transform.localPosition + Vector3.down, Quaternion.identity, duration);
			}));
			animationActions.Add(new AnimationAction(1, 0, duration => {
				Destroy(localBlackBead.gameObject);
			}));
		}
		blackBeads.Clear();

		if (whiteBead != null) {
			// Cleared before queuing, so ContainsWhiteBead is false immediately while the closures
			// still hold the bead.
			var wBead = whiteBead;
			whiteBead = null;

			animationActions.Add(new AnimationAction(0, 1, duration => {
				wBead.SetLocalPositionAndRotation(wBead.transform.localPosition + Vector3.down, Quaternion.identity, duration);
			}));
			animationActions.Add(new AnimationAction(1, 0, duration => {
				Destroy(wBead.gameObject);
			}));
		}

		AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration, animationActions.ToArray());
	}
		
    /// <summary>
    /// The slot right after the black beads; with 7 black beads this is index 7, row 1, column 3.
    /// </summary>
    private OrtusTransform WhiteBeadDisplayedLocalPosition() {
    	int index = blackBeads.Count;
    	return TransformForBeadRowAndColumn(index / 4, index % 4);
	}

	/// <summary>
	/// A zero duration makes each add snap into place; black beads come first so the white bead
	/// lands after them.
	/// </summary>
	public void SetupWithNumberOfBlackBeadsAndWhiteBead(int blackBeads, bool whiteBeadShown) {
		for(int i = 0; i < blackBeads; i++) {
			GameObject newBlackBead = (GameObject)Instantiate(Resources.Load("BlackBead"));
			MovableBehavior bBead = newBlackBead.GetComponent<MovableBehavior>();
	
			AddBlackBead(bBead, 0);
		}

		if (whiteBeadShown) {
			GameObject newWhiteBead = (GameObject)Instantiate(Resources.Load("WhiteBead"));
			MovableBehavior wBead = newWhiteBead.GetComponent<MovableBehavior>();

			AddWhiteBead(wBead, 0);
		}
	}

    private OrtusTransform TransformForBeadRowAndColumn(int row, int column){
		Vector3 origin;
		// With spacing 1, oppositeLength is -1.5, so columns 0 to 3 give arc lengths -1.5, -0.5,
		// 0.5 and 1.5, centred on the row origin.
		float oppositeLength = -(BeadSpacing()*3)/2;
		float distance = BeadSpacing()*column;
	
		// Rows step 1 unit along local z; row 3 or beyond throws, capping the layout at twelve
		// slots.
		switch(row) {
		case 0:
			origin = kRowOneBeadOrigin();
			break;
		case 1:
			origin = kRowTwoBeadOrigin();
			break;
		case 2:
			origin = kRowThreeBeadOrigin();
			break;
		default:
			throw new System.Exception("expected bead to be in row 1, 2, or 3");
		}
	
		OrtusTransform beadTransform = ArcPlacementHelper.OrtusTransformWithTransformAndArcLength(this.transform, origin, oppositeLength+distance);
		beadTransform.Scale = Vector3.one*.5f;
	
		return beadTransform;
	}
}
