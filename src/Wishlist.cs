/*
 * Handles the wishlist and feedback buttons through the Steam overlay. On start, a build whose
 * version string lacks demo hides this object's CanvasGroup and makes it non-interactive. The
 * unlock button also hides itself after three seconds and, in the demo, records didWishlist as 1.
 * Feedback additionally opens a form in the system browser during the demo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class Wishlist : MonoBehaviour
{
    public GameObject WishlistToUnlockButtonObject;
    // Start is called before the first frame update
    void Start()
    {
        if (!Application.version.Contains("demo") && GetComponent<CanvasGroup>())
        {
            GetComponent<CanvasGroup>().alpha = 0;
            GetComponent<CanvasGroup>().interactable = false;
        }
    }

    public void WishlistButton()
    {
        //Store link to steam page.
        SteamFriends.ActivateGameOverlayToWebPage("https://store.steampowered.com/app/STEAM_APP_ID/Witchy_Business/?utm_source=demo", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }

    public void WishlistToUnlockButton()
    {
        //Same link, but makes it disappear.
        SteamFriends.ActivateGameOverlayToWebPage("https://store.steampowered.com/app/STEAM_APP_ID/Witchy_Business/?utm_source=demo", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);

        // The button stays visible while the overlay opens and is hidden by the coroutine
        // afterwards.
        StartCoroutine(hideButton());

        if (DemoManager.instance.IsDemo())
        {
            Save.instance.PlayerPrefs.SetInt("didWishlist", 1);
        }
    }

    public IEnumerator hideButton()
    {
        // WaitForSeconds runs on scaled time, so a time scale of 0 holds the button visible.
        yield return new WaitForSeconds(3);
        WishlistToUnlockButtonObject.SetActive(false);
    }

    public void SendFeedback()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/STEAM_APP_ID/discussions/", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);

        if (DemoManager.instance.IsDemo())
        {
            Application.OpenURL("https://docs.google.com/forms/d/e/FEEDBACK_FORM_ID/viewform");
        }
    }
}
