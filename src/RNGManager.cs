/*
 * Deals die values 1 to 6 from a bag holding three copies of each, which limits repeats until the
 * bag refills. The bag refills when it is empty, and on any draw it also refills with a 15%
 * chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class RNGManager : MonoBehaviour
{
    public static RNGManager instance { get; private set; }
    public List<int> availableNumbers = new List<int>();
    float resetChance = 0.15f;

    void Awake()
    {
        instance = this;
        ResetAvailableNumbers();
    }

    void ResetAvailableNumbers()
    {
        availableNumbers.Clear();
        for (int i = 1; i <= 6; i++)
        {
            availableNumbers.Add(i);
            availableNumbers.Add(i);
            availableNumbers.Add(i);
        }
    }

    public int Get1to6()
    {
        if (availableNumbers.Count == 0 || Random.value < resetChance)
        {
            ResetAvailableNumbers();
        }

        // The integer form of Random.Range excludes its upper bound, so the index always lands
        // inside the list.
        int randomIndex = Random.Range(0, availableNumbers.Count);
        int chosenNumber = availableNumbers[randomIndex];
        availableNumbers.RemoveAt(randomIndex);
        Debug.Log(availableNumbers);
        return chosenNumber;
    }
}
