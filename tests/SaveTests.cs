/*
 * Checks that preferences and the run come back when a fresh Save reads the data folder: after a
 * restart, from corrupt files, from values that count as unset, and after a full day-two run.
 * Tests either make Save components directly or drive the game through Host, Engine and Pointer,
 * then read Preferences.json and Game.json in DataFolder. A new Save is created after each write
 * so that what is asserted is what comes back from disk, not what one instance holds in memory.
 * Stock and Orders turn the inventory and the orders into tuple lists, so a run before quitting
 * can be compared with the run after Continue.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J03: preferences (Preferences.json) and the run (Game.json) as a fresh Save reads them back; a run across days.</summary>
public class SaveTests : GameTest
{
    /// <summary>
    /// Each call adds a new Save on its own GameObject, which loads whatever the files hold at that
    /// moment.
    /// </summary>
    static Save NewSave() => new GameObject("Save").AddComponent<Save>();

    string GameFile => Path.Combine(DataFolder, "Game.json");

    [Fact]
    public void PreferencesSurviveQuitAndRestart()
    {
        Engine.LoadSceneNow("Game");
        Save save = NewSave();
        Assert.Equal(1, save.PlayerPrefs.GetInt("TutorialToggle"));
        save.PlayerPrefs.SetFloat("MasterVolume", 0.25f);
        // This writes the run file by hand, with day 3, 120 gold and two ingredient ids, so the
        // reads below can only come from disk.
        File.WriteAllText(GameFile, "{\"currentDay\":3,\"goldAmount\":120,\"ingredientsInInventory\":[2001,2013]}");
        save = NewSave();
        Engine.Quit();

        Save restarted = NewSave();
        Assert.Equal(0.25f, restarted.PlayerPrefs.GetFloat("MasterVolume"));
        // The argument is the fallback, so the stored 3 wins over 1. The gold and ingredient reads
        // work the same way.
        Assert.Equal(3, restarted.Game.GetCurrentDay(1));
        Assert.Equal(120, restarted.Game.GetGoldAmount(0));
        Assert.Equal(new List<int> { 2001, 2013 }, restarted.Game.GetIngredientsInInventory(new List<int>()));
    }

    [Fact]
    public void MainMenuWritesPreferencesButNotTheRun()
    {
        Engine.LoadSceneNow("MainMenu");
        // In the MainMenu scene, SaveAll writes the preferences file but no run file.
        NewSave().SaveAll();
        Assert.True(File.Exists(Path.Combine(DataFolder, "Preferences.json")));
        Assert.False(File.Exists(GameFile));
    }

    [Fact]
    public void PreferenceReadsFallBackToTheDefault()
    {
        Save save = NewSave();
        save.PlayerPrefs.SetString("Language", "not a number");
        // The stored string cannot be read as an int, so the call returns the given default of 7
        // rather than failing.
        Assert.Equal(7, save.PlayerPrefs.GetInt("Language", 7));
        Assert.Equal(0.5f, save.PlayerPrefs.GetFloat("Missing", 0.5f));

        // DeleteKey leaves the file as it was until the next save.
        save.PlayerPrefs.DeleteKey("Language");
        Assert.False(save.PlayerPrefs.HasKey("Language"));
        // A Save made now still finds the string in the file, so the deletion so far exists only
        // in the first Save's memory.
        Assert.Equal("not a number", NewSave().PlayerPrefs.GetString("Language"));
    }

    [Fact]
    public void CorruptFilesGiveEmptyStores()
    {
        // Both files hold broken JSON. The Save still comes up, with empty stores, and every read
        // falls back to its default.
        File.WriteAllText(Path.Combine(DataFolder, "Preferences.json"), "{ not json");
        File.WriteAllText(GameFile, "{\"currentDay\": [");
        Save save = NewSave();
        Assert.False(save.PlayerPrefs.HasKey("Language"));
        Assert.Equal(1, save.Game.GetCurrentDay(1));
    }

    [Fact]
    public void ZeroFalseAndEmptyReadAsUnset()
    {
        File.WriteAllText(GameFile, "{\"currentDay\":0,\"difficultyMode\":\"\",\"didUnlockCoven\":false}");
        Save save = NewSave();
        // A stored 0, an empty string and false all count as unset. The reads return the fallbacks
        // 1, "Normal" and true.
        Assert.Equal(1, save.Game.GetCurrentDay(1));
        Assert.Equal("Normal", save.Game.GetDifficultyMode("Normal"));
        Assert.True(save.Game.GetDidUnlockCoven(true));
    }

    [Fact]
    public void ADayTwoRunComesBackAfterQuitAndContinue()
    {
        Host.Boot.Start();
        Engine.Step();
        Host.Play.SetTutorial(false);
        Host.Play.NewGame();
        Host.Play.ChooseDifficulty("Chill");
        GameObject.Find("CustomizationPanel").SetActive(false);
        GameManager m = GameManager.Instance;

        // The first customer's offer accepted, its note taken into the orders.
        Transform customer = null;
        // This waits up to 20 seconds for a counter slot whose child has a Customer with a visible
        // Order. The assignment inside the lambda keeps that customer for the clicks that follow.
        Assert.True(Engine.RunUntil(() => (customer = m.customerSpawner.customerSlots.Where(s => s.childCount > 0).Select(s => s.GetChild(0))
            .FirstOrDefault(c => c.GetComponent<Customer>() != null && c.Find("Order").gameObject.activeInHierarchy)) != null, 20f));
        Engine.Step();
        Pointer.Click(customer.Find("Order/Accept").gameObject);
        Engine.Step();
        // Clicking the spawned note moves it into activeOrders, which is why exactly one order is
        // expected next.
        Pointer.Click(GameObject.Find("Order(Clone)"));
        Assert.Single(m.activeOrders);

        // Progress made during the day by the other jobs.
        m.AddIngredientToInventory(2002, 3);
        m.AddIngredientToInventory(2003, 2);
        m.witchFamiliarityLevels[1003] = 12;
        m.unlockedUpgrades.AddRange(new[] { 5038, 5101, 5102 });
        UnlockablesManager.Instance.unlockedUnlockables.Add(100301);
        m.farmingManager.farmingPatches[2].GetComponent<FarmingPatch>().isLocked = false;
        Save.instance.Game.SetShopSignFrameId(2);
        Save.instance.Game.SetFamiliarSpriteId(2);

        // The day ends; the map's shop button and the report's confirm lead into day 2, which saves.
        ShopTimer timer = m.shopParent.GetComponent<ShopTimer>();
        // Cutting the timer to half a second ends the day well within the 60-second wait for the
        // map button.
        timer.remainingTime = 0.5f;
        Assert.True(Engine.RunUntil(() => timer.mapButton.activeSelf, 60f));
        Engine.Step();
        Pointer.Click(timer.mapButton);
        Engine.Step();
        Pointer.Click(GameObject.Find("ShopButton"));
        Engine.Step();
        Pointer.Click(GameObject.Find("ConfirmButton"));
        Assert.True(Engine.RunUntil(() => m.day == 2, 2f));
        // These values are captured on day 2, before quitting, so they can be compared after
        // Continue.
        int gold = m.goldAmount, reputation = m.reputationAmount;
        var stock = Stock(m);
        var orders = Orders(m);
        // The new-game stock has one of ingredient 2002 (see StartTests), and three more were
        // added during the day: 1 + 3 = 4.
        Assert.Contains((2002, 4), stock);
        Assert.Single(orders);
        // The new day's save reaches the disk when the program quits.
        Assert.False(File.Exists(GameFile));
        Engine.Quit();
        Assert.True(File.Exists(GameFile));

        // The game boots again on the same data folder, so Continue reads the Game.json written at
        // quit.
        Host.Boot.Setup(DataFolder);
        Host.Boot.Start();
        Engine.Step();
        Host.Play.Continue();
        m = GameManager.Instance;
        Assert.Equal(2, m.day);
        Assert.Equal((gold, reputation, "Chill"), (m.goldAmount, m.reputationAmount, m.currentDifficultyMode));
        Assert.Equal(stock, Stock(m));
        Assert.Equal(orders, Orders(m));
        Assert.Equal(1, m.numOfOrdersAccepted);
        Assert.Equal(new[] { 5038, 5101, 5102 }, m.unlockedUpgrades);
        // Only the id list was set during the day, so these counts of 1 and 2 come from how the
        // load treats ids 5038, 5101 and 5102.
        Assert.Equal((1, 2), (m.numOfShopUpgradesUnlocked, m.numOfSanctuaryUpgradesUnlocked));
        Assert.Contains(100301, UnlockablesManager.Instance.unlockedUnlockables);
        // Patch 2 was unlocked during the day. Of the first four patches, only index 3 is still
        // locked.
        Assert.Equal(new[] { false, false, false, true }, m.farmingManager.farmingPatches.Take(4).Select(p => p.GetComponent<FarmingPatch>().isLocked));
        Assert.Equal(12, m.witchFamiliarityLevels[1003]);
        Assert.True(m.didMaximizeRelationWithBadWitch);
        // The saved frame id 2 selects element 2 of shopSignFrameSprites, and the saved familiar
        // id 2 shows the "orange" skin.
        Assert.Same(m.shopSignFrameSprites[2], GameObject.Find("ShopSignFrame").GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Equal("orange", GameObject.Find("SkeletonGraphic (Familiar)").GetComponent<Spine.Unity.SkeletonGraphic>().Skeleton.Skin.Name);
    }

    [Fact]
    public void MainMenuFromThePauseMenuKeepsTheDayReachedForContinue()
    {
        Host.Boot.Start();
        Engine.Step();
        Host.Play.SetTutorial(false);
        Host.Play.NewGame();
        Host.Play.ChooseDifficulty("Normal");
        Host.Play.ConfirmCustomization();
        DayCycleTests.NextDay();

        // Escape opens the pause menu, and the short run lets it appear before its MainMenu button
        // is clicked.
        HostInput.Tap(KeyCode.Escape);
        Engine.Run(0.1f);
        Pointer.Click(GameObject.Find("MainMenuButton"));
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene.name == "MainMenu", 3.5f));
        Engine.Step();
        Host.Play.Continue();
        // Going back to the menu from pause keeps day 2, which NextDay reached, as the day
        // Continue loads.
        Assert.Equal(2, GameManager.Instance.day);
    }

    /// <summary>
    /// Each inventory entry becomes an (ingredient id, amount) pair, in inventory order.
    /// </summary>
    static List<(int, int)> Stock(GameManager m) =>
        m.ingredientsInInventory.Select(i => (i.GetComponent<IngredientInfo>().ingredient.Id, i.GetComponent<IngredientInfo>().ingredientAmount)).ToList();

    /// <summary>
    /// Each order becomes a tuple of recipe id, days left, customer, gold offered and unique id, so
    /// equality checks all five.
    /// </summary>
    static List<(int, int, string, int, int)> Orders(GameManager m) => m.activeOrders.Select(o => o.GetComponent<RecipeInfo>())
        .Select(r => (r.recipe.Id, r.daysLeft, r.orderedBy, r.goldOffered, r.uniqueOrderId)).ToList();
}
