/*
 * Sets the global time scale to 0, 1, 4 or 8 and shows only the indicator object that matches the
 * chosen speed, hiding the other three. Each public method is a standalone handler, and all four
 * indicator fields must be assigned for it to run.
 */
using UnityEngine;

public class GameSpeedManager : MonoBehaviour
{

    public GameObject GameSpeedPauseActive;
    public GameObject GameSpeedPlayActive;
    public GameObject GameSpeedFastActive;
    public GameObject GameSpeedFasterActive;

    public void GameSpeedPause()
    {
        // A scale of zero stops scaled time, so Time.deltaTime becomes 0 and scaled waits stall.
        Time.timeScale = 0f;

        GameSpeedPauseActive.SetActive(true);
        GameSpeedPlayActive.SetActive(false);
        GameSpeedFastActive.SetActive(false);
        GameSpeedFasterActive.SetActive(false);
    }

    public void GameSpeedPlay()
    {
        Time.timeScale = 1f;

        GameSpeedPauseActive.SetActive(false);
        GameSpeedPlayActive.SetActive(true);
        GameSpeedFastActive.SetActive(false);
        GameSpeedFasterActive.SetActive(false);
    }

    public void GameSpeedFast()
    {
        Time.timeScale = 4f;

        GameSpeedPauseActive.SetActive(false);
        GameSpeedPlayActive.SetActive(false);
        GameSpeedFastActive.SetActive(true);
        GameSpeedFasterActive.SetActive(false);
    }

    public void GameSpeedFaster()
    {
        Time.timeScale = 8f;

        GameSpeedPauseActive.SetActive(false);
        GameSpeedPlayActive.SetActive(false);
        GameSpeedFastActive.SetActive(false);
        GameSpeedFasterActive.SetActive(true);
    }

}
