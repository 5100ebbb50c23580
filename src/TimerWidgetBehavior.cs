/*
 * Counts a turn timer down locally each frame and shows a bar once fewer than 15 seconds remain.
 * SetTimeLeft syncs the count from outside. Update subtracts frame time, slides the widget on
 * through ToggleVisibility when the threshold is reached, and eases a displayed value toward the
 * real one for the bar fill. Once time has run out, Update calls the delegate on every frame.
 * ShowNumStrikes picks sprites and strike marks for 0 to 3 strikes.
 */
using UnityEngine;
using System.Collections;
using System;
using CymeMex.Models.v1;

public class TimerWidgetBehavior : MovableBehavior {
    public enum TimerMotif {
        Sun,
        Moon,
        Death
    }
    public UISprite barSprite;
    public UISprite faceSprite;

    public UISprite strikeOne;
    public UISprite strikeTwo;
    public UISprite strikeThreeHesOut;

    /// <summary>
    /// double.MaxValue stands for no time set, keeping the timer above the threshold and hidden.
    /// </summary>
    private double timeLeft = double.MaxValue;
    private double previousTimeLeft = double.MaxValue;
    private double displayTimeLeft = double.MaxValue;

    /// <summary>
    /// Set by the first positive SetTimeLeft. Before that, the timer shows whenever time is under
    /// the threshold; afterwards it shows only on the frame the threshold is crossed.
    /// </summary>
    private bool originallySynced = false;

    private double showTimerThreshold = 15.0f;

    private static Vector3 OnScreenPos = new Vector3(0f, -70f, 0f);
    private static float TweenOnTime = 0.8f;
    private static float TweenOffTime = 0.5f;

    private static float TimerDelay = 0.5f;
    public bool timerIsShowing = false;

    public ITimerDelegate timerDelegate;
    
    public void ResetTimer() {
        timeLeft = double.MaxValue;
        previousTimeLeft = double.MaxValue;
        originallySynced = false;
    }

    public void SetTimeLeft(double seconds) {
        if(!originallySynced && seconds > 0f) {
            timeLeft = seconds;
            originallySynced = true;
        } else {
            timeLeft = seconds;
        }
    }
	
    public bool UserHasTimeLeft() {
        if(timeLeft > 0f) {
            return true;
        } else {
            return false;
        }
    }
	
    //Local timer moving
    public void Update() {
        // Keeping last frame's value lets the check below find the frame on which time drops under
        // the threshold.
        previousTimeLeft = timeLeft;
        timeLeft -= Time.deltaTime;

        if (timerDelegate != null) {
            if (timeLeft < showTimerThreshold && UserHasTimeLeft())
            {
                if(timerIsShowing == false) {
                    if((timeLeft < showTimerThreshold && previousTimeLeft >= showTimerThreshold && originallySynced) || (timeLeft < showTimerThreshold && !originallySynced)) {
                        if(timerDelegate != null) {
                            timerDelegate.TimerDidStartShowing();
                        }
                        SetTimerVisibility(true);
                        displayTimeLeft = timeLeft;
                    }
                }
                if (timeLeft < showTimerThreshold) {
                    // If the display has fallen below the real time, it drops at half speed so the
                    // real time catches up. If it is more than two frames above, it drops at
                    // double speed. For example, at 60 fps a display 0.5 above closes the gap by
                    // about 0.017 per frame, in about 30 frames.
                    if (displayTimeLeft < timeLeft) {
                        displayTimeLeft -= Time.deltaTime * 0.5f;
                    } else if ((displayTimeLeft - timeLeft) < Time.deltaTime * 2f) {
                        displayTimeLeft = timeLeft;
                    } else {
                        displayTimeLeft -= Time.deltaTime * 2f;
                    }

                    barSprite.fillAmount = Mathf.Clamp01((float)(displayTimeLeft / showTimerThreshold));
                }
            } else {
                SetTimerVisibility(false);
            }
        }

        // Fires on every frame while time is not above zero, not just once.
        if (timeLeft <= 0 && timerDelegate != null) {
            timerDelegate.CurrentPlayerTimerElapsed();
        }
    }

    public void ShowNumStrikes(int numStrikes) {
        TimerMotif motifForStrikes = MotifForStrikes(numStrikes);
        SetTimerMotif(motifForStrikes);
        SetStrikes(numStrikes);
    }

    private TimerMotif MotifForStrikes(int numStrikes) {
        // Both 2 and 3 strikes use the Death motif.
        if(numStrikes < 0 || numStrikes > 3) {
            throw new Exception("trying to add too many strikes to timer");
        }

        if(numStrikes == 0) {
            return TimerMotif.Sun;
        } else if(numStrikes == 1) {
            return TimerMotif.Moon;
        } else {
            return TimerMotif.Death;
        }
    }
        

    private void SetTimerMotif(TimerMotif motif) {
        string barSpriteName = string.Empty;
        string faceSpriteName = string.Empty;

        switch (motif) {
            case TimerMotif.Sun:
                barSpriteName = "timer_bar_sun";
                faceSpriteName = "timer_face_sun";
                break;
            case TimerMotif.Moon:
                barSpriteName = "timer_bar_moon";
                faceSpriteName = "timer_face_moon";
                break;
            case TimerMotif.Death:
                barSpriteName = "timer_bar_death";
                faceSpriteName = "timer_face_death";
                break;
            default:
                throw new Exception("got unhandled timer motif in switch");
        }

        barSprite.spriteName = barSpriteName;
        faceSprite.spriteName = faceSpriteName;
    }

    private void SetStrikes(int numStrikes) {
        if (numStrikes < 0 || numStrikes > 3) {
            throw new Exception("trying to add too many strikes to timer");
        }

        // Each mark shows once the strike count reaches its number; 2 strikes show the first two
        // marks.
        strikeOne.alpha = numStrikes > 0 ? 1 : 0;
        strikeTwo.alpha = numStrikes > 1 ? 1 : 0;
        strikeThreeHesOut.alpha = numStrikes > 2 ? 1 : 0;
    }

    //Methods for managing visibility
    public void SetTimerVisibility(bool isShowing, bool shouldDelay = false, bool disableAfterward = false) {
        // A hide with disableAfterward still runs when the timer is already hidden, so the object
        // still gets deactivated.
        if (isShowing != timerIsShowing || (!isShowing && disableAfterward == true)) {
            timerIsShowing = isShowing;

            StopCoroutine("ToggleVisibility");
            // Started by name with a single object[] argument so that StopCoroutine by name can
            // cancel a running toggle.
            StartCoroutine("ToggleVisibility", new object[] { (shouldDelay) ? TimerDelay : 0f, disableAfterward });
        }
    }

    private IEnumerator ToggleVisibility(object[] parameters) {
        float delay = (float)(parameters[0]);
        bool disableAfterward = (bool)(parameters[1]);
        float duration = (timerIsShowing) ? TweenOnTime : TweenOffTime;
        float time = 0f;

        if (delay != 0f) {
            yield return new WaitForSeconds(delay);
        }

        if (timerIsShowing) {
            GetComponent<UIWidget>().alpha = 1f;

            DarkTonic.MasterAudio.MasterAudio.PlaySound("timerStart");
            DarkTonic.MasterAudio.MasterAudio.PlaySound("timerLoop");
        } else {
            DarkTonic.MasterAudio.MasterAudio.FadeOutAllOfSound("timerLoop", 0.5f);
        }
        while (time < 1f) {
            // time runs from 0 to 1 over TweenOnTime or TweenOffTime; showing moves the widget
            // from the origin to (0, -70, 0) and hiding moves it back.
            float delta = (timerIsShowing) ? OrtusMath.BackEaseIn(time) : 1f - OrtusMath.QuadEaseIn(time);
            this.transform.localPosition = OnScreenPos * delta;
            time += Time.deltaTime / duration;
            yield return null;
        }

        // The loop exits once time passes 1, so the end position is set exactly here.
        transform.localPosition = OnScreenPos * ((timerIsShowing) ? 1f : 0f);
        if (timerIsShowing == false) GetComponent<UIWidget>().alpha = 0f;

        if (timerIsShowing == false && timerDelegate != null) {
            timerDelegate.TimerDidFinishHiding();
        }

        if(disableAfterward) {
            gameObject.SetActive(false);
        }
    }

    public void SetFillPercentage(float percentage) {
        barSprite.fillAmount = Mathf.Clamp01(percentage);
    }
}
