/*
 * Shows overall completion as a percentage in a Text, recomputed whenever the game data reports an
 * enigma update. Progress averages two ratios, rooms visited out of 114 and the milestone enigma
 * ratio from MilestoneEnigmas, each capped at 1. The listener is added in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Goetia;

public class ProgressIndicator : MonoBehaviour
{
    private static int totalRooms = 114;
    private static int totalCodexEntries = 102;

    public static int TotalRooms
    {
        get { return totalRooms; }
    }

    public static int TotalCodexEntries
    {
        get { return totalCodexEntries; }
    }

    private Text text;
    GameDataManager gameDataManager;

    void Start()
    {
        text = GetComponent<Text>();
        GameObject go = GameObject.Find("LevelHelper");
        // Without a LevelHelper the listener is never added and the text is never changed.
        if (go != null)
        {
            GameSingleton gameSingleton = go.GetComponent<GameSingleton>();
            if (gameSingleton != null)
            {
                gameDataManager = gameSingleton.GameDataManager;
                gameDataManager.OnEnigmaUpdated.AddListener(UpdateProgress);
            }
        }

        // Fills in the value once at start, before any update event arrives.
        UpdateProgress(string.Empty);
    }

    private void UpdateProgress(string notUsed)
    {
        if (text == null || gameDataManager == null)
        {
            return;
        }

        text.text = Progress() + "%";
    }


    private int Progress()
    {
        float visitedRoom = gameDataManager.rooms.Count;
        float visitedRoomRatio = visitedRoom / totalRooms;

        float milestoneEnigmasRatio = MilestoneEnigmas.RatioDone(gameDataManager);

        if (milestoneEnigmasRatio > 1)
        {
            milestoneEnigmasRatio = 1;
        }

        if (visitedRoomRatio > 1)
        {
            visitedRoomRatio = 1;
        }

        // For example, 57 rooms gives 0.5; with a milestone ratio of 0.3, the average of 0.4 shows
        // as 40%.
        float progressRatio = (milestoneEnigmasRatio + visitedRoomRatio)/2;

        return (int)Mathf.Round(progressRatio * 100);
    }

    private void OnDestroy()
    {
        if (gameDataManager != null)
        {
            gameDataManager.OnEnigmaUpdated.RemoveListener(UpdateProgress);
        }
    }
}
