/*
 * Serializable record for one quest: id, name, image, category, reward type and amount, a demo
 * flag, and a copy of Name and Description for each suffix from _SC to _PL.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity store Quest values inside assets and components and show them in the
/// inspector.
/// </summary>
[System.Serializable]
public class Quest
{
    public int Id;
    public string Name;
    public Sprite Image;
    public string Category;
    public string Description;
    public string RewardType;
    public int RewardAmount;
    public bool AvailableInDemo;
    public string Name_SC; 
    public string Description_SC;
    public string Name_TC; 
    public string Description_TC;
    public string Name_J; 
    public string Description_J;
    public string Name_K; 
    public string Description_K;
    public string Name_TR; 
    public string Description_TR;
    public string Name_G; 
    public string Description_G;
    public string Name_S; 
    public string Description_S;
    public string Name_F; 
    public string Description_F; 
    public string Name_P; 
    public string Description_P; 
    public string Name_R; 
    public string Description_R; 
    public string Name_PL; 
    public string Description_PL;
}
