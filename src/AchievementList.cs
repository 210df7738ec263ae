/*
 * Keeps the achievement rows in an asset that can be created from the Assets menu. Sync, an entry
 * in the asset's context menu in the inspector, passes sheetId, gId and a callback to
 * ReadGoogleSheets.FillData. GetAchievementById then reads whatever list that callback last
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "AchievementList", menuName = "AchievementList")]
public class AchievementList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<Achievement> achievements;

    [ContextMenu("Sync")]
    public void Sync()
    {
        // The callback swaps in the list it is given as a whole, so entries missing from it are
        // dropped, not merged.
        ReadGoogleSheets.FillData<Achievement>(sheetId, gId, list => {achievements = list;});
    }

    public Achievement GetAchievementById(int id)
    {
        // If Ids repeat, the first match in list order wins; null when none matches.
        return achievements.Where(achievement => achievement.Id == id).FirstOrDefault();
    }
}

[Serializable]
public class Achievement
{
    public int Id;
    public string Name;
    public Sprite Image;
    public string Description;
    public bool Hidden;
    public bool Tarot;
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
