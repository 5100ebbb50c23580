/*
 * Provides console commands, registered through the CommandHandler attribute, that clear, query or
 * list Steam achievements by key. Key autocompletion comes from the static achievementOptions
 * list. Each command first checks that OrtusSteamManager reports Steam as initialized, and
 * otherwise logs an error.
 */
using Opencoding.CommandHandlerSystem;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a placeholder for ortus-specific tooling
/// </summary>
public class ConsoleTools : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; it supplies both the autocomplete suggestions and the keys walked
    /// by GetAllAchievements.
    /// </summary>
    static List<string> achievementOptions;

    private void Awake()
    {
        // The component destroys its own GameObject as soon as it wakes.
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Referenced by name in the Autocomplete attributes below, so renaming it means updating those
    /// strings too.
    /// </summary>
    public static IEnumerable<string> AchievementAutocomplete()
    {

        return achievementOptions;
    }

    [CommandHandler]
    private void ClearAchievement([Autocomplete(typeof(ConsoleTools), "AchievementAutocomplete")] string achievementKey)
    {
        if (OrtusSteamManager.Instance.IsSteamInitialized)
        {
            SteamUserStats.ClearAchievement(achievementKey);
            // StoreStats commits the cleared state to Steam; ClearAchievement alone changes only
            // the locally cached value.
            SteamUserStats.StoreStats();
            Debug.LogFormat("Clear Achievement for {0}", achievementKey);
        }
        else
        {
            Debug.LogError("Steam is not initialized.");
        }
    }

    [CommandHandler]
    private void GetAchievement([Autocomplete(typeof(ConsoleTools), "AchievementAutocomplete")] string achievementKey)
    {
        if (OrtusSteamManager.Instance.IsSteamInitialized)
        {
            bool isDone = false;
            SteamUserStats.GetAchievement(achievementKey, out isDone);
            Debug.LogFormat("Achievement {0}: {1}", achievementKey, isDone ? "Complete" : "Incomplete");
        }
        else
        {
            Debug.LogError("Steam is not initialized.");
        }
    }

    [CommandHandler]
    private void GetAllAchievements()
    {
        if (OrtusSteamManager.Instance.IsSteamInitialized)
        {
            // Each key goes through GetAchievement, which repeats the Steam check and logs one
            // line per achievement.
            for (int i = 0; i < achievementOptions.Count; i++)
            {
                GetAchievement(achievementOptions[i]);
            }
        }
        else
        {
            Debug.LogError("Steam is not initialized.");
        }
    }
}
