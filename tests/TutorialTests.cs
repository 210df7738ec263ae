using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

/// <summary>J27: the tutorial's popups, shown by id from the tutorials table, closed after their skip time and chained.</summary>
public class TutorialTests : GameTest
{
    static TutorialManager Manager => GameObject.Find("GameCanvas").GetComponent<TutorialManager>();

    static TutorialInfo Popup() => GameObject.Find("TutorialMessage(Clone)")?.GetComponent<TutorialInfo>();

    /// <summary>Waits for the popup of that id and lets its Start fill it.</summary>
    static TutorialInfo Shown(int id)
    {
        Assert.True(Engine.RunUntil(() => Popup() != null && Popup().tutorial.Id == id, 5f));
        Engine.Step();
        return Popup();
    }

    /// <summary>Clicks the popup once its skip time has run out.</summary>
    static void Close(TutorialInfo popup)
    {
        Engine.Run(popup.skipDuration);
        Pointer.Click(popup.gameObject);
    }

    [Fact]
    public void NewTutorialGameStopsTheShopAndTheCatsStepsFollowEachOther()
    {
        Host.Boot.Start();
        Engine.Step();
        Host.Play.SetTutorial(true);
        Host.Play.NewGame();
        Host.Play.ChooseDifficulty("Normal");
        Assert.True(Manager.enabled);
        Assert.True(GameManager.Instance.didStartWithTutorial);
        Assert.Null(GameObject.Find("Timer"));

        // The cat wakes 2 s after the difficulty is chosen and introduces itself; no customer comes.
        TutorialInfo first = Shown(9001);
        Assert.Equal("Hi! I am your cat.", first.tutorialText.text);
        Assert.Equal("Nekomancer", first.nameText.text);
        Assert.All(GameManager.Instance.customerSpawner.customerSlots, slot => Assert.Equal(0, slot.childCount));

        // A click before the skip time is up does nothing.
        Pointer.Click(first.gameObject);
        Engine.Run(0.5f);
        Assert.True(first != null && Popup() == first);

        Close(first);
        TutorialInfo second = Shown(9002);
        Assert.True(first == null);
        Assert.Equal(9002, Manager.currentTutorialId);
        Close(second);
        Assert.True(Engine.RunUntil(() => GameObject.Find("ArrowSpawnPointPetfood").transform.childCount == 1, 1f));
        Assert.Null(Popup());
    }

    [Fact]
    public void StainStepSpawnsAStainThenTheRagStepWhichTheCatRepeats()
    {
        Host.Play.OpenShop(tutorial: true, difficulty: null);
        Save.instance.Game.SetFamiliarSpriteId(2);
        Manager.ShowTutorial(9007);
        TutorialInfo stain = Shown(9007);
        Assert.Equal("Oh no, a stain!", stain.tutorialText.text);
        Assert.Equal("Lucipurr", stain.nameText.text);
        Assert.Equal("orange", stain.familiar.GetComponentInChildren<Spine.Unity.SkeletonGraphic>().Skeleton.Skin.Name);

        Close(stain);
        TutorialInfo rag = Shown(9008);
        Assert.Single(GameObject.Find("StainSlots").GetComponentsInChildren<Stain>());
        Close(rag);
        Transform arrows = GameObject.Find("ArrowSpawnPointRag").transform;
        Assert.True(Engine.RunUntil(() => arrows.childCount == 1, 1f));

        // 3 s after closing, the cat's speech button offers the last step again; shown again it points nowhere new.
        GameObject replay = GameManager.Instance.displayLastTutorialButton;
        Assert.True(Engine.RunUntil(() => replay.activeSelf, 4f));
        Pointer.Click(replay);
        TutorialInfo again = Shown(9008);
        Assert.True(again.beingShownAgain);
        Close(again);
        Engine.Run(1f);
        Assert.Null(Popup());
        Assert.Equal(1, arrows.childCount);
    }

    [Fact]
    public void WithTheToggleOffNoTutorialShows()
    {
        Host.Play.OpenShop(tutorial: false);
        Assert.False(Manager.enabled);
        Assert.NotNull(GameObject.Find("Timer"));
        Manager.ShowTutorial(9001);
        Engine.Step();
        Assert.Null(Popup());
        Assert.Equal(0, Manager.currentTutorialId);
    }

    [Fact]
    public void InfoButtonPlaysTheVideoOfTheChosenOrdersCraft()
    {
        Host.Play.OpenShop();
        Host.Play.GoTo(GameManager.Instance.craftingStationParent);
        GameObject info = GameObject.Find("InfoButton");
        GameManager.Instance.selectedRecipeId = 4012;
        Pointer.Enter(info);
        Engine.Step();
        Assert.Equal("curse", GameObject.Find("VideoPlayerPanel(Clone)").GetComponent<VideoPlayer>().clip.name);
        Pointer.Exit();
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("VideoPlayerPanel(Clone)"));

        GameManager.Instance.selectedRecipeId = 4025;
        Pointer.Enter(info);
        Engine.Step();
        Assert.Equal("wand", GameObject.Find("VideoPlayerPanel(Clone)").GetComponent<VideoPlayer>().clip.name);
    }
}
