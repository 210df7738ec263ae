/*
 * Keeps the player's experience, loading it from and saving it to the exp preference, and converts
 * between experience and level with a power curve. AddExp adds nothing in demo mode.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    int playerExp;
    public static LevelManager instance { get; private set; }

    // Start is called before the first frame update
    void Awake()
    {
        instance = this;
        playerExp = Save.instance.PlayerPrefs.GetInt("exp", playerExp);
    }

    public int CalculateExp(int level)
    {
        // Level 1 gives 0; level 2 gives ceil(1 * 0.8 * 70) = 56.
        int exp = (int)(Mathf.Ceil(Mathf.Pow(level - 1, 1.5151515f) * .80f * 70f));
        return exp;
    }

    public int CalculateLevel(int exp)
    {
        // Roughly inverts CalculateExp and truncates the result; exp 56 gives 1^0.66 + 1 = 2.
        int level = (int)(Mathf.Pow(((exp / 70f) / .80f), .66f) + 1);
        return level;
    }

    public int GetExp()
    {
        return playerExp;
    }

    public int GetLevel()
    {
        return CalculateLevel(playerExp);
    }

    public void SetExp(int exp)
    {
        playerExp = exp;
        Save.instance.PlayerPrefs.SetInt("exp", exp);
    }

    public void AddExp(int exp)
    {
        if(DemoManager.instance.IsDemo() == true)
        {
            exp = 0;
        }

        playerExp += exp;
        SetExp(playerExp);
    }
}
