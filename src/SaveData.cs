/*
 * Serializable record of lasting progress: death and win counts and the list of challenge
 * identifiers reached, which this class itself does not keep free of duplicates.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A class to hold save data
/// </summary>
[System.Serializable]
public class SaveData {
    public enum Challenge {
        NoCoinsSpent,
        NoDamage,
        NoDamageOneLevel,
        NoItems,
        GameComplete,
        CollectedCoins,
        TestEntry,
        AllSecretsFound,
        GardenComplete,
        FewSecretsFound,
        Main
    };
    public int deaths = 0;
    public int wins = 0;
    public List<Challenge> challenges = new List<Challenge>();
}
