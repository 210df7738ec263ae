/*
 * Checks that the version string given to Host.Boot.Setup decides whether DemoManager reports a
 * demo or a full build. The BuildButton lock panel can stay active only in the demo. The demo also
 * blocks experience gain and makes the quit button open a link.
 */
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J33: the build's version string makes the demo, whose lock panel and limits apply only there.</summary>
public class DemoTests : GameTest
{
    /// <summary>
    /// Passing true lets FindObjectOfType also return a BuildButton on an inactive object.
    /// </summary>
    static GameObject LockPanel => Object.FindObjectOfType<BuildButton>(true).lockedInDemoPanel;

    [Fact]
    public void TheVersionStringDecidesTheDemoAndOnlyTheDemoShowsItsLockPanel()
    {
        Host.Play.OpenShop(difficulty: null);
        Assert.False(DemoManager.instance.IsDemo());
        Assert.True(DemoManager.instance.IsFull());
        // Outside the demo the panel switches itself off as soon as it is activated.
        LockPanel.SetActive(true);
        Assert.False(LockPanel.activeSelf);

        // The host is rebooted with a "-demo" data folder and a "-demo" version.
        Host.Boot.Setup(DataFolder + "-demo", "1.0.0-demo");
        Host.Play.OpenShop(difficulty: null);
        Assert.True(DemoManager.instance.IsDemo());
        Assert.False(DemoManager.instance.IsFull());
        LockPanel.SetActive(true);
        Assert.True(LockPanel.activeSelf);
    }

    [Fact]
    public void TheDemoKeepsItsLimits()
    {
        Host.Boot.Setup(DataFolder + "-demo", "1.0.0-demo");
        Host.Boot.Start();
        Engine.Step();
        // In the demo, 500 experience is added and none is kept.
        LevelManager.instance.AddExp(500);
        Assert.Equal(0, LevelManager.instance.GetExp());

        // The quit click is recorded in Application.OpenedURLs instead of opening a browser.
        Pointer.Click(GameObject.Find("QuitButton"));
        Assert.Contains("https://feedback.example/demo-survey", Application.OpenedURLs);
    }
}
