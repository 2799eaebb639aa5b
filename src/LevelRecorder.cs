/*
 * Keeps the highest completed level number in memory and in PlayerPrefs under one key. Initialize
 * creates the key with 0 if it is missing and loads it, and must run before the property is read.
 */
using UnityEngine;

public class LevelRecorder : MonoBehaviour
{
    string lastCompletedLevelString = "LastCompletedLevel";

    public static LevelRecorder Instance;

    public int LastCompletedLevel
    {
        get { return lastCompletedLevel; }
        set
        {
            // Every assignment writes through to PlayerPrefs.
            PlayerPrefs.SetInt(lastCompletedLevelString,value);
            lastCompletedLevel = value;
        }
    }

    public void SetNewComletedLevel(int levelNumber)
    {
        // Only raises the record: with 3 stored, passing 2 changes nothing and passing 5 stores 5.
        if (LastCompletedLevel < levelNumber)
        {
            LastCompletedLevel = levelNumber;
        }
    }

    private int lastCompletedLevel;

    [ContextMenu("SetLastCompletedLevelToZero")]
    public void SetLastCompletedLevelToZero()
    {
        LastCompletedLevel = 0;
    }

    public void Initialize()
    {
        Instance = this;

        if (!PlayerPrefs.HasKey(lastCompletedLevelString))
        {
            PlayerPrefs.SetInt(lastCompletedLevelString,0);
        }

        lastCompletedLevel = PlayerPrefs.GetInt(lastCompletedLevelString);
    }
}
