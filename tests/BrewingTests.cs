/*
 * Drives the crafting station with simulated pointer input and checks what brewing produces.
 * StationTest provides the player's steps in the order the tests use them. OpenShop starts the
 * run, TakeOrder places a note and clicks it into the active orders, and GoToStation moves to the
 * station. Pick then opens the cauldron picker, Drop and Grind add ingredients, and Stir turns the
 * spoon. Each step advances the engine by a fixed time so the last animation settles before the
 * next click. BrewingTests chains these steps and asserts on the manager's fields, the picker
 * entries, the stir bar, star ratings and inventory counts.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the player does at the crafting station's cauldron side, shared by the brewing and mortar tests. The run is a
/// new game whose difficulty panel is left open, so no visitor comes to the shop meanwhile.
/// </summary>
public abstract class StationTest : GameTest
{
    /// <summary>
    /// GameObject.Find returns only active objects, so every helper built on it gets null, and then
    /// a null reference, if the panel it looks for is not open yet.
    /// </summary>
    protected static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// Passes difficulty as null so the run opens with its difficulty panel still up; tutorial true
    /// selects the tutorial start.
    /// </summary>
    protected void OpenShop(bool tutorial = false) => Host.Play.OpenShop(tutorial, difficulty: null);

    /// <summary>The order note a visitor's Accept leaves on the counter (Customer.AcceptOrder), picked up by the player.</summary>
    protected GameObject TakeOrder(int recipeId, int daysLeft)
    {
        // The note is created directly under the first customer target slot instead of coming from
        // a visitor, and is given the recipe, the deadline and a fixed 20 gold.
        GameObject note = Object.Instantiate(M.orderPrefab, M.customerTargetSlots[0]);
        var info = note.GetComponent<RecipeInfo>();
        info.recipe = M.recipes.GetRecipeById(recipeId);
        info.daysLeft = daysLeft;
        info.goldOffered = 20;
        // One step puts the new note live in the scene before it is clicked.
        Engine.Step();
        Pointer.Click(note);
        // 0.6 s covers the pick-up. The caller gets the last entry of activeOrders, so this relies
        // on the note being appended there.
        Engine.Run(0.6f);
        return M.activeOrders.Last();
    }

    protected void GoToStation() => Host.Play.GoTo(M.craftingStationParent);

    /// <summary>Clicks the cauldron and, in its picker, the entry of the order (or the custom potion with 0).</summary>
    protected void Pick(int recipeId)
    {
        // The first click opens the recipe picker, and 0.3 s lets it appear before its content is
        // searched by name.
        Pointer.Click(Find("Cauldron"));
        Engine.Run(0.3f);
        Transform content = Find("RecipeSelectionPanelContent").transform;
        // Walks the picker's children in sibling order. With recipeId 0 it takes the first child
        // whose name starts with CustomPotion; otherwise it takes the first whose RecipeInfo id
        // matches. First throws when nothing matches, which fails the test.
        GameObject entry = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).gameObject)
            .First(e => recipeId == 0 ? e.name.StartsWith("CustomPotion") : e.GetComponent<RecipeInfo>().id == recipeId);
        Pointer.Click(entry);
        Engine.Run(0.5f);
    }

    /// <summary>Opens a box and drags the named ingredient from its panel to the object "to" (or to a point off any tool).</summary>
    protected void Drop(string box, string ingredient, GameObject to)
    {
        // Clicking a box spawns its ingredient panel as a clone, and one step lets it exist before
        // the lookup.
        Pointer.Click(Find(box));
        Engine.Step();
        // The cards sit on a child with the same name inside the spawned clone.
        Transform list = Find("IngredientSelectionPanel(Clone)").transform.Find("IngredientSelectionPanel");
        GameObject card = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).gameObject)
            .First(c => c.GetComponent<IngredientInfo>().ingredientName == ingredient);
        // With to set to null, the card is released at the fixed point (-700, 350); the drop-off
        // test uses this to drop an ingredient away from the cauldron.
        Pointer.Drag(card, to != null ? (Vector2)to.transform.position : new Vector2(-700, 350));
        Engine.Run(0.5f);
    }

    /// <summary>Crushes pestle targets with downward strokes of the pestle until the mortar has none left to show.</summary>
    protected void Crush(int strokes)
    {
        GameObject pestle = Find("Pestle");
        for (int i = 0; i < strokes; i++)
        {
            // Before each stroke, waits up to 2 s for a target whose collider is enabled and for
            // the pestle to be back at its originalPos, compared in x and y only. A timeout fails
            // the assertion.
            Assert.True(Engine.RunUntil(() => Find("PestleTargetPrefab(Clone)") is GameObject t && t.GetComponent<CircleCollider2D>().enabled
                && (Vector2)pestle.transform.position == (Vector2)pestle.GetComponent<Pestle>().originalPos, 2f));
            Pointer.Drag(pestle, Find("PestleTargetPrefab(Clone)").transform.position, steps: 1);
        }
    }

    /// <summary>A mineral ground in the mortar (three strokes) and its dust dragged into the cauldron.</summary>
    protected void Grind(string mineral)
    {
        // Dropping onto the mortar starts the grind, and three strokes are expected to use up its
        // targets.
        Drop("Minerals Box", mineral, Find("Mortar"));
        Crush(3);
        // Waits up to 3 s for the dust pile to exist and report isDraggable before it is moved.
        Assert.True(Engine.RunUntil(() => Find("PileOfDust(Clone)") is GameObject d && d.GetComponent<PileOfDust>().isDraggable, 3f));
        Pointer.Drag(Find("PileOfDust(Clone)"), Find("Cauldron").transform.position);
        // 0.6 s lets the dust settle into the cauldron.
        Engine.Run(0.6f);
    }

    /// <summary>Turns the spoon around the cauldron in strokes of 30 degrees.</summary>
    protected void Stir(int strokes)
    {
        GameObject spoon = Find("Spoon");
        Vector2 center = Find("Cauldron").transform.position;
        for (int i = 0; i < strokes; i++)
        {
            // The offset is recomputed from the spoon's actual position on every stroke, so each
            // drag continues from wherever the last one left it.
            Vector2 at = (Vector2)spoon.transform.position - center;
            float angle = Mathf.Atan2(at.y, at.x) + 30f * Mathf.Deg2Rad;
            // Moves to the point 100 units from the centre at the old angle plus 30°, so twelve
            // strokes make one full turn. For example, a spoon at angle 0 is dragged to centre +
            // (86.6, 50).
            Pointer.Drag(spoon, center + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 100f, steps: 1);
        }
    }

    /// <summary>
    /// Sums ingredientAmount over every inventory item with that name, so several stacks add up;
    /// gives 0 when none match.
    /// </summary>
    protected static int Amount(string name) => GameManager.Instance.ingredientsInInventory
        .Select(i => i.GetComponent<IngredientInfo>()).Where(i => i.ingredientName == name).Sum(i => i.ingredientAmount);

    /// <summary>
    /// Reads the rating from the active StarRating object; throws while that object is not shown.
    /// </summary>
    protected static float Rating => Find("StarRating").GetComponent<StarRating>().rating;
}

public class BrewingTests : StationTest
{
    [Fact]
    public void BrewingAnOrderMakesItReadyWithItsStars()
    {
        OpenShop();
        GameObject order = TakeOrder(4001, 3);
        GoToStation();

        // Recipe 4001 is expected to start brewing with two ingredient slots, which are filled
        // below with ROSE and SILVER.
        Pick(4001);
        Assert.True(M.isBrewingPotion);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("IngredientSlot").Length);
        Drop("Plants Box", "ROSE", Find("Cauldron"));
        Grind("SILVER");
        // Each filled slot holds its ingredient as the first child; the slots are expected to come
        // back as ROSE then SILVER.
        Assert.Equal(new[] { "ROSE", "SILVER" }, GameObject.FindGameObjectsWithTag("IngredientSlot").Select(s => s.transform.GetChild(0).GetComponent<IngredientInfo>().ingredientName));
        // With both slots filled, the stirring minigame is present.
        Assert.NotNull(Find("CauldronStirringMinigame(Clone)"));

        // Twelve 30° strokes make one turn: 12 × 30 = 360.
        Stir(12);
        // Waits up to 10 s for the potion to appear in the result slot; ?. keeps the check false
        // while the slot does not exist.
        Assert.True(Engine.RunUntil(() => Find("ResultSlot(Clone)")?.transform.childCount > 0, 10f));
        Engine.Run(0.5f);
        Assert.Equal(5f, Rating);
        // Clicking the brewed potion collects it into the order.
        Pointer.Click(Find("ResultSlot(Clone)").transform.GetChild(0).gameObject);
        Engine.Run(0.5f);

        var info = order.GetComponent<RecipeInfo>();
        Assert.True(info.isReady);
        Assert.Equal(5f, info.starRating);
        Assert.Equal(1, M.numOfPotionsBrewed);
        Assert.Contains(order, M.ordersCraftedToday);
        Assert.False(M.isBrewingPotion);
        Assert.Null(Find("RecipeProgressPanel(Clone)"));
        // After one of each went into the brew, one ROSE and one SILVER are left.
        Assert.Equal((1, 1), (Amount("ROSE"), Amount("SILVER")));
        Assert.Empty(M.ingredientsBuffer);

        // A ready order is no longer offered.
        Pointer.Click(Find("Cauldron"));
        Engine.Run(0.3f);
        // Only the custom potion entry is left.
        Assert.Equal(new[] { "CustomPotion(Clone)" }, Entries());
    }

    static string[] Entries()
    {
        // Every recipe entry is named "Recipe(Clone)", so callers check ids separately from these
        // names.
        Transform content = Find("RecipeSelectionPanelContent").transform;
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name).ToArray();
    }

    [Fact]
    public void ThePickerListsOpenPotionOrdersSoonestDueFirstThenTheCustomPotion()
    {
        OpenShop();
        // Four orders with 3, 1, 0 and 2 days left. The picker is expected to keep only 4001 (1
        // day) and 4002 (3 days), in that order, followed by the custom potion.
        TakeOrder(4002, 3);
        TakeOrder(4001, 1);
        TakeOrder(4003, 0);
        TakeOrder(4025, 2);
        GoToStation();

        Pointer.Click(Find("Cauldron"));
        Engine.Run(0.3f);

        Transform content = Find("RecipeSelectionPanelContent").transform;
        Assert.Equal(new[] { "Recipe(Clone)", "Recipe(Clone)", "CustomPotion(Clone)" }, Entries());
        Assert.Equal(new[] { 4001, 4002 }, new[] { 0, 1 }.Select(i => content.GetChild(i).GetComponent<RecipeInfo>().id));
        // "/z" in a recipe's name stands for a comma on its card.
        Assert.Contains("Potion of Fortune, Plenty", content.GetChild(1).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage);
    }

    [Fact]
    public void WhileBrewingTheCauldronOpensNoPickerAndTheChestStaysShut()
    {
        OpenShop();
        GoToStation();
        GameObject chest = Find("CraftingStationChest");
        var chestArt = chest.transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState;
        Pointer.Enter(chest);
        // Hovering the chest plays its opening animation on track 0, and leaving plays the closing
        // one.
        Assert.Equal("Close-to-open", chestArt.GetCurrent(0).Animation.Name);
        Pointer.Exit();
        Assert.Equal("open-to-close", chestArt.GetCurrent(0).Animation.Name);

        // Pick(0) chooses the custom potion, which also sets isBrewingPotion.
        Pick(0);
        Assert.True(M.isBrewingPotion);
        Pointer.Click(Find("Cauldron"));
        Engine.Run(0.3f);
        // A second click on the cauldron opens no picker while a brew is under way.
        Assert.Null(Find("RecipeSelectionPanel(Clone)"));
        // The chest's current animation is recorded so that hovering can be shown to leave it
        // unchanged.
        string shut = chestArt.GetCurrent(0).Animation.Name;
        Pointer.Enter(chest);
        Assert.Equal(shut, chestArt.GetCurrent(0).Animation.Name);
    }

    [Fact]
    public void TheStirBarFollowsTheRecipeAndLastsSixSecondsWith101003()
    {
        OpenShop();
        // The test expects unlockable 101003 to make the stir bar last about six seconds.
        UnlockablesManager.Instance.UnlockUnlockable(101003);
        TakeOrder(4001, 3);
        GoToStation();
        Pick(4001);
        Drop("Plants Box", "ROSE", Find("Cauldron"));
        Grind("SILVER");

        GameObject minigame = Find("CauldronStirringMinigame(Clone)");
        Assert.Equal("GGGYYYRRRR", Bar(minigame));
        // Measured from the end of the grind, the minigame still exists at 5.3 s and is gone by
        // 6.3 s, which brackets the six seconds.
        Engine.Run(5.3f);
        Assert.NotNull(Find("CauldronStirringMinigame(Clone)"));
        Engine.Run(1f);
        Assert.Null(Find("CauldronStirringMinigame(Clone)"));
    }

    /// <summary>
    /// For each bar part, takes the first character after the sprite name's "bar_" prefix,
    /// upper-cases it and joins them all; a sprite named bar_abc adds "A".
    /// </summary>
    static string Bar(GameObject minigame) => string.Concat(minigame.GetComponent<BarColorInfoParser>().barParts
        .Select(p => char.ToUpper(p.GetComponent<Image>().sprite.name["bar_".Length])));

    [Fact]
    public void TwoRightAndOneWrongAddNothingAndAnUnstirredBrewLosesHalfAStar()
    {
        OpenShop();
        GameObject order = TakeOrder(4002, 3);
        GoToStation();
        Pick(4002);
        // Order 4002 receives MINT, SULFUR and IMP FUR; the slot colours below mark two of them
        // right and one wrong.
        Drop("Plants Box", "MINT", Find("Cauldron"));
        Grind("SULFUR");
        Drop("Oddities Box", "IMP FUR", Find("Cauldron"));

        // The indicator rests left of the bar and is never stirred into a zone.
        Assert.True(Engine.RunUntil(() => Rating != 2f, 9f));
        // Once the rating leaves 2, it reads 1.5, which is half a star below.
        Assert.Equal(1.5f, Rating);
        // The result then appears within 1 s, and the rating is unchanged 0.3 s later.
        Assert.True(Engine.RunUntil(() => Find("ResultSlot(Clone)").transform.childCount > 0, 1f));
        Engine.Run(0.3f);
        Assert.Equal(1.5f, Rating);
        // Right ingredients colour their slot green and the wrong one red; the result slot is red
        // as well.
        Assert.Equal(new[] { Color.green, Color.green, Color.red }, GameObject.FindGameObjectsWithTag("IngredientSlot").Select(s => s.GetComponent<Image>().color));
        Assert.Equal(Color.red, Find("ResultSlot(Clone)").GetComponent<Image>().color);

        Pointer.Click(Find("ResultSlot(Clone)").transform.GetChild(0).gameObject);
        Engine.Run(0.5f);
        // The collected order keeps the 1.5 stars.
        Assert.Equal(1.5f, order.GetComponent<RecipeInfo>().starRating);
    }

    [Fact]
    public void ASwappedFreeFormBrewBecomesADangerousExperimentOrder()
    {
        OpenShop();
        GoToStation();
        Pick(0);
        // SULFUR goes in before MINT in this free-form brew.
        Grind("SULFUR");
        Drop("Plants Box", "MINT", Find("Cauldron"));
        // Two ingredients already make the start button interactable.
        Assert.True(Find("StartBrewingButton").GetComponent<Button>().interactable);
        Drop("Oddities Box", "FAIRY DUST", Find("Cauldron"));
        // Adding FAIRY DUST gives a bar made only of R parts.
        Assert.Equal("RRRRRRRRRR", Bar(Find("CauldronStirringMinigame(Clone)")));

        Assert.True(Engine.RunUntil(() => Find("ResultSlot(Clone)").transform.childCount > 0, 9f));
        GameObject result = Find("ResultSlot(Clone)").transform.GetChild(0).gameObject;
        // The result is tagged Dangerous Experiment, and clicking it turns it into the only active
        // order: ready and placed under ordersContent.
        Assert.True(result.CompareTag("Dangerous Experiment"));
        Pointer.Click(result);
        Engine.Run(0.5f);

        GameObject order = Assert.Single(M.activeOrders);
        Assert.True(order.CompareTag("Dangerous Experiment"));
        Assert.True(order.GetComponent<RecipeInfo>().isReady);
        Assert.Equal(M.ordersContent, order.transform.parent);
        Assert.Equal(1, M.numOfDangerousExperimentsBrewed);
        Assert.Null(Find("RecipeProgressPanel(Clone)"));
        // One SULFUR is left, and MINT and FAIRY DUST are down to 0.
        Assert.Equal(new[] { 1, 0, 0 }, new[] { "SULFUR", "MINT", "FAIRY DUST" }.Select(Amount));
    }

    [Fact]
    public void EachFullTurnOfTheSpoonPushesTheIndicatorOnce()
    {
        OpenShop();
        TakeOrder(4001, 3);
        GoToStation();
        Pick(4001);
        Drop("Plants Box", "ROSE", Find("Cauldron"));
        Grind("SILVER");
        Transform indicator = Find("CauldronIndicator").transform;
        // One second passes before stirring starts.
        Engine.Run(1f);

        // Eleven strokes are 330°, short of a turn, so the indicator is still at exactly x = -6.
        Stir(11);
        Engine.Run(0.5f);
        Assert.Equal(-6f, indicator.position.x);
        // The twelfth stroke completes 360° and moves the indicator to about x = -5 (±0.1), inside
        // the Green zone: one unit per full turn.
        Stir(1);
        Engine.Run(0.5f);
        Assert.InRange(indicator.position.x, -5.1f, -4.9f);
        Assert.Equal("Green", indicator.GetComponent<CauldronMinigameIndicator>().zone);
    }

    [Fact]
    public void AnIngredientDroppedOffTheCauldronFallsAndIsGoneAfterTenSeconds()
    {
        OpenShop();
        GoToStation();
        Pick(0);
        Drop("Plants Box", "ROSE", null);

        // The released card stays in the scene as a DraggableIngredient with gravity scale 1.
        GameObject dropped = Find("DraggableIngredient(Clone)");
        Assert.Equal(1f, dropped.GetComponent<Rigidbody2D>().gravityScale);
        // Unity's bool conversion is false for a destroyed object, so the card is still alive at 9
        // s and destroyed by 10 s.
        Engine.Run(9f);
        Assert.True(dropped);
        Engine.Run(1f);
        Assert.False(dropped);
        // ROSE is back at 2 and ingredientsBuffer is empty, so nothing was used up.
        Assert.Equal(2, Amount("ROSE"));
        Assert.Empty(M.ingredientsBuffer);
    }

    [Fact]
    public void TheTutorialBoxesOfferOnlyRoseAndSilver()
    {
        OpenShop(tutorial: true);
        TakeOrder(4001, 2);
        GoToStation();
        // In the tutorial, each box is expected to offer exactly one ingredient.
        Assert.Equal(new[] { "ROSE" }, Offered("Plants Box"));
        Assert.Equal(new[] { "SILVER" }, Offered("Minerals Box"));

        // A plant in the cauldron moves the tutorial on to the mineral step and locks the plants.
        Pick(4001);
        Drop("Plants Box", "ROSE", Find("Cauldron"));
        // Dropping ROSE moves the tutorial to CauldronPourMineral, and the Plants Box Image stops
        // being a raycast target, so clicks no longer reach it.
        Assert.Equal(TutorialID.CauldronPourMineral, TutorialManager.Instance.currentTutorialId);
        Assert.False(Find("Plants Box").GetComponent<UnityEngine.UI.Image>().raycastTarget);
    }

    string[] Offered(string box)
    {
        // Opens the box's panel, reads the ingredient names in child order, then clicks
        // ClickDetectorPanel to close it and waits 0.5 s before returning.
        Pointer.Click(Find(box));
        Engine.Step();
        Transform list = Find("IngredientSelectionPanel(Clone)").transform.Find("IngredientSelectionPanel");
        string[] names = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<IngredientInfo>().ingredientName).ToArray();
        Pointer.Click(Find("ClickDetectorPanel"));
        Engine.Run(0.5f);
        return names;
    }
}
