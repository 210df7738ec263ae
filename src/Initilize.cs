/*
 * Boots the settings in both Awake and Start, creating a Settings object when no instance exists,
 * and can show a smoothed frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class Initilize : MonoBehaviour
{
	public bool ShowFPS;
	public Text fpsText;
	public float deltaTime;

	void Awake()
    {
		if (!Settings.instance)
		{
            Settings newSettings = new Settings();
            newSettings.BootSettings();
        }
		else
        {
            Settings.instance.BootSettings();
        }
	}

	void Start()
    {
		if (!Settings.instance)
		{
			Settings newSettings = new Settings();
			newSettings.BootSettings();
		}
		else
		{
			Settings.instance.BootSettings();
		}
	}

	void Update()
	{
		if(ShowFPS)
		{
			// Exponential average: each frame moves 10% toward the latest frame time, which damps
			// the FPS readout.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
			float fps = 1.0f / deltaTime;

			fpsText.text = Mathf.Ceil(fps).ToString();
		}
	}
}
