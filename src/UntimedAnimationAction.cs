/*
 * Holds a duration and a float callback, both set once in the constructor and read-only
 * afterwards.
 */
using System;
using UnityEngine;

public class UntimedAnimationAction {

    /// <summary>
    /// Uses a duration of 0.
    /// </summary>
    public UntimedAnimationAction(Action<float> timedAction) : this(0f, timedAction) {
    }

    public UntimedAnimationAction(float duration, Action<float> timedAction){
      this.duration = duration;
      this.timedAction = timedAction;
    }

    #region Public Properties

    public float duration { get; private set; }
    public Action<float> timedAction { get; private set; }

    #endregion
  }
