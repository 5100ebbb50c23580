/*
 * Keeps one scene-wide loader that hands a match to MatchControllerBehavior. Instance creates the
 * host GameObject on first access, Awake registers it, and OnDestroy clears the slot so the next
 * access builds a new one. LoadMatch replaces any current match and sets up and reparents the
 * match controller. When logged in it also reports a player status, and for timed matches it keeps
 * the screen awake. Start can load the static MatchToLoad and MatchTypeToLoad by itself when
 * loadOnStart is set.
 */
using CymeMex.Models.DTO.v1;
using UnityEngine;

public class GameplayMatchLoaderBehavior : MonoBehaviour
{
    private static volatile GameplayMatchLoaderBehavior instance = null;

    /// <summary>
    /// When true, Start calls LoadMatch with no parent and the static match and type, so a null
    /// MatchToLoad throws at that point.
    /// </summary>
    public bool loadOnStart = false;

    public static AuthoritativeMatch MatchToLoad { get; set; }
    public static AuthoritativeMatchType MatchTypeToLoad { get; set; }

    public AuthoritativeMatch CurrentMatch { get; internal set; }
    
    public static GameplayMatchLoaderBehavior Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gObj = new GameObject();
                gObj.transform.localPosition = Vector3.zero;
                gObj.transform.localRotation = Quaternion.identity;
                gObj.name = "GameplayMatchLoader";
                instance = gObj.AddComponent<GameplayMatchLoaderBehavior>();
            }

            return instance;
        }
    }


    public void Awake()
    {
        // A second loader that awakens while one is registered throws instead of replacing it. The
        // lazily created one passes because AddComponent runs Awake while the slot is still null.
        if (instance != null)
        {
            throw new System.Exception("GameplayMatchLoaderBehavior Instance is already set");
        }

        instance = this;
    }

    public void Start()
    {
        if (loadOnStart)
        {
            LoadMatch(null, MatchToLoad, MatchTypeToLoad);
        }
    }

    public void OnDestroy()
    {
        instance = null;
    }

    public void LoadMatch(GameObject parent, AuthoritativeMatch match, AuthoritativeMatchType matchType)
    {
        if (match == null)
        {
            throw new System.Exception("Unable to load a null match");
        }

        // The previous match is torn down through MatchControllerBehavior.Clear before the new one
        // is set up.
        if (CurrentMatch != null)
        {
            Clear();
        }
        CurrentMatch = match;
        MatchControllerBehavior.SetUpWithMatch(match, matchType);
        // A null parent moves the controller to the scene root.
        MatchControllerBehavior.Instance.gameObject.transform.parent = parent == null ? null : parent.transform;

        if (CymeMexSettings.Instance.IsLoggedIn)
        {
            // Any match type outside the four cases below leaves the status at Offline.
            UserStatus status = UserStatus.Offline; //<-- a default value, but this case should NEVER happen

            switch (matchType)
            {
                case AuthoritativeMatchType.Training:
                    status = UserStatus.InTraining; break;
                case AuthoritativeMatchType.OfflineAI:
                    status = UserStatus.InBattleAI; break;
                case AuthoritativeMatchType.ChallengeFriends:
                    status = UserStatus.InChallengeFriends; break;
                case AuthoritativeMatchType.Matchmaking:
                    status = UserStatus.InMatchmaking; break;
            }

            OrtusMessengerBehavior.Instance.SetPlayerStatus(status);
        }

        if (match.TurnTimersEnabled)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }

    public void Clear()
    {
        MatchControllerBehavior.Clear();

        CurrentMatch = null;
    }
}
