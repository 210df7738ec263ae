/*
 * Displays a frame-rate readout: a coroutine samples it every 0.1 seconds, and OnGUI draws the
 * rounded value over a grey box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FPS : MonoBehaviour
{ 
    private float count;
 
    IEnumerator Start()
    {
        GUI.depth = 2;
        while (true) 
        {
            // Unscaled delta ignores Time.timeScale; a 0.02 s frame reads 50.
            count = 1 / Time.unscaledDeltaTime;
            yield return new WaitForSeconds(0.1f);
        }
    }
 
    void OnGUI()
    {
        Rect rect = new Rect(5, 5, 85, 25);
        string text = string.Format("FPS: {0}", Mathf.Round(count));
        Texture texture = Texture2D.linearGrayTexture;

        GUI.DrawTexture(rect, texture, ScaleMode.StretchToFill);
        GUI.color = Color.black;
        GUI.skin.label.fontSize = 18;
        GUI.Label(rect, text);
    }
}
