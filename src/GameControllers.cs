/*
 * Polls joystick names every five seconds, starting from Awake. It writes InputMode 1 when a named
 * controller appears and 0 when all disappear, and writes only on a change.
 */
using System.Collections;
using UnityEngine;



public class GameControllers : MonoBehaviour
{
    bool connected;
    
    const float ControllerCheckInterval = 5f;

    IEnumerator CheckForControllers()
	{
		while(true)
		{
			string[] devices = Input.GetJoystickNames();
			int count = 0;
			// Empty names are skipped, so only non-empty entries count as connected.
			foreach(string d in devices) if(!string.IsNullOrEmpty(d)) count++;
			if(!connected && count > 0)
			{
                connected = true;
                Save.instance.PlayerPrefs.SetInt("InputMode", 1);
			}else if(connected && count == 0)
			{
                connected = false;
                Save.instance.PlayerPrefs.SetInt("InputMode", 0);
			}
			yield return new WaitForSeconds(ControllerCheckInterval);
		}
	}

    void Awake()
    {
        StartCoroutine(CheckForControllers());
    }
}
