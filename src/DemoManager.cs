/*
 * Publishes a static instance for demo-related UI actions. Build-type checks read
 * Application.version substrings, and the buttons open external pages through the Steam overlay or
 * the system browser. Close removes whichever end panels are active, and Start schedules a
 * coroutine that waits demoTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class DemoManager : MonoBehaviour
{
    public static DemoManager instance { get; private set; }
    public GameObject DemoPanel;
    public GameObject CongratulationPanel;
    public GameObject QQButton;

    // 试玩限时（秒）
    public int demoTime = 870; // 60 * 14 + 30

    private void Start()
    {
        TriggerDemoEnd();
    }
    private void Awake()
    {
    	instance = this;
    
    	// The handler is subscribed in Awake and removed in OnDestroy, so a destroyed manager no
    	// longer gets the quit callback.
    	Application.quitting += OnApplicationQuitting;
    }
    private void OnDestroy()
    {
    	Application.quitting -= OnApplicationQuitting;
    }
    
    private void OnApplicationQuitting()
    {
    	if (!Application.isEditor && !IsDemo()) 
    		IsBeta();
    }
    
    /// <summary>
    /// These checks are plain substring tests, so one version string can match several of them,
    /// e.g. one containing both "demo" and "beta".
    /// </summary>
    public bool IsDemo()        { return Application.version.Contains("demo"); }
    public bool IsEarlyAccess() { return Application.version.Contains("early-access"); }
    public bool IsFull()        { return Application.version.Contains("full"); }
    public bool IsBeta()        { return Application.version.Contains("beta"); }

    public void TriggerDemoEnd() { StartCoroutine(LateTriggerDemoEnd()); }

    public void Wishlist()
    {
        Steamworks.SteamFriends.ActivateGameOverlayToWebPage("https://store.example/app/wishlist/?utm_source=demo");
    }

    public void Discord()
    {
        Application.OpenURL("https://chat.example/invite");
    }
    public void QQ()
    {
        Application.OpenURL("https://groups.example/join");
    }

    public void Close()
    {
        // Destroy removes the panels rather than hiding them, so they are gone for the rest of the
        // scene. A destroyed object compares equal to null, so a second call does nothing.
        if (DemoPanel != null && DemoPanel.activeSelf) { Destroy(DemoPanel); }
        if (CongratulationPanel != null && CongratulationPanel.activeSelf) { Destroy(CongratulationPanel); }
    }

    public void InstandDemoEnd()
    {
    }

    public IEnumerator LateTriggerDemoEnd()
    {
        yield return new WaitForSeconds(demoTime);
    }

    private void Update()
    {
    }
}
