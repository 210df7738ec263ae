/*
 * Covers the main menu's outward actions, checking the addresses recorded in
 * Application.OpenedURLs, the messages the host's local webhook receives, and the pages opened in
 * the overlay. MainMenu starts the host and runs one frame so that the menu's buttons exist before
 * they are clicked. Full and demo runs differ in how the wishlist is shown and whether its button
 * works.
 */
using System.Linq;
using StandIn;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>J29: the main menu's community links, the feedback webhook, the wishlist overlay and the studio logo.</summary>
public class LinkTests : GameTest
{
    static void MainMenu()
    {
        Host.Boot.Start();
        Engine.Step();
    }

    [Fact]
    public void TheDiscordLinkFollowsTheClientLanguage()
    {
        MainMenu();
        Pointer.Click(GameObject.Find("Discord"));
        SteamManager.s_instance.languageIndex = 8;
        // After the client's language index is changed, the link changes with it.
        Pointer.Click(GameObject.Find("Discord"));
        Save.instance.PlayerPrefs.SetInt("Language", 4);
        // A saved Language pref changes the link again, even though the client's index is still 8.
        Pointer.Click(GameObject.Find("Discord"));

        Assert.Equal(new[] { "https://chat.example/invite/main", "https://chat.example/invite/turkish", "https://groups.example/q/chinese" },
            Application.OpenedURLs);
    }

    [Fact]
    public void TheWebhookPostsItsMessageToTheLocalService()
    {
        MainMenu();
        DiscordWebhook.instance.Say("Mage", 12);

        // The post arrives outside the engine's frames, so this waits in real time for up to 5000
        // ms for the expected text.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => !Host.Boot.Webhook.Received.IsEmpty && Host.Boot.Webhook.Received.Any(m => m.Contains("**Mage** (12 HP)")), 5000));
    }

    [Fact]
    public void TheLogoOpensTheStudioPage()
    {
        MainMenu();
        Pointer.Click(GameObject.Find("StudioLogo"));
        Assert.Equal("https://studio.example", Application.OpenedURLs.Last());
    }

    [Fact]
    public void TheWishlistIsHiddenAndInertInTheFullGame()
    {
        MainMenu();
        Assert.Equal(0f, GameObject.Find("Wishlist").GetComponent<CanvasGroup>().alpha);
        Pointer.Click(GameObject.Find("WishlistToUnlockButton"));
        Assert.Empty(SteamFriends.OverlayPages);
    }

    [Fact]
    public void TheDemoRecordsTheWishlistAndHidesItsButton()
    {
        // A separate data folder and a demo version string make this a demo run.
        Host.Boot.Setup(DataFolder + "-demo", "1.0.0-demo");
        MainMenu();
        Assert.Equal(1f, GameObject.Find("Wishlist").GetComponent<CanvasGroup>().alpha);
        Pointer.Click(GameObject.Find("WishlistToUnlockButton"));
        // Waits 3.2 s so that the wishlist action and the removal of the button have finished.
        Engine.Run(3.2f);

        Assert.Single(SteamFriends.OverlayPages);
        Assert.Equal(1, Save.instance.PlayerPrefs.GetInt("didWishlist"));
        Assert.Null(GameObject.Find("WishlistToUnlockButton"));
    }
}
