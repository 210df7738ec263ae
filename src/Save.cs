/*
 * Owns the two save stores. Awake publishes the static instance, loads Preferences.json and
 * Game.json from the persistent data path, and writes first-run defaults. SaveAll also runs on
 * application quit; it always writes the preferences, but writes game data only outside build
 * index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Save : MonoBehaviour
{
    public static Save instance { get; private set; }
    public JsonPlayerPrefs PlayerPrefs;
    public GameData Game;
    public string savePath;
    public string savePathGame;

    private void Awake()
    {
        instance = this;

        //INIT PREFERENCES
        savePath = Application.persistentDataPath + "/Preferences.json";
        PlayerPrefs = new JsonPlayerPrefs(savePath);
        //INIT GAME SAVE
        InitGameSave();

        // The firstTime key marks that the defaults have been written, and each SetInt here also
        // saves the file.
        if (!PlayerPrefs.HasKey("firstTime"))
        {
            PlayerPrefs.SetInt("firstTime", 0);
            PlayerPrefs.SetInt("TutorialToggle", 1);
            PlayerPrefs.SetInt("LessAnimationsToggle", 0);
        }
    }
    public void CurrentGameReset()
    {
        instance.Game.Reset();
        PlayerPrefs.Save();
        // Building a new GameData reloads the game data from Game.json after the reset.
        InitGameSave();
    }
    private void InitGameSave()
    {
        savePathGame = Application.persistentDataPath + "/Game.json";
        Game = new GameData(savePathGame);
    }

    public void SaveAll()
    {
        PlayerPrefs.Save();
        if(SceneManager.GetActiveScene().buildIndex != 0)
            Game.Save();
    }


    public void ResetAllAndGoMainMenu()
    {
        instance.Game.Reset();
        instance.PlayerPrefs.Reset();
        SteamAchievementManager.Instance.ClearAchievements();
        SceneManager.LoadScene("MainMenu");
    }
    private void OnApplicationQuit()
    {
       SaveAll();
    }
}
