/*
 * Checks the inventory drawer's cards: their amounts and stacking, the type tabs that hide other
 * types by scaling them to zero and taking them out of the layout, a card that is removed once
 * used up, and closing a brew to refund the cauldron's buffer. Cards(id) returns every card under
 * inventoryContent with that ingredient id, so a count above one shows separate stacks. The tests
 * open the shop, move to the station, and drop ingredients through the helpers the base class
 * provides.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J26: the inventory drawer's cards, their stacking, the type tabs and the drawer itself.</summary>
public class InventoryTests : StationTest
{
    /// <summary>
    /// Looks at the drawer's children in order, one IngredientInfo per card, and keeps those whose
    /// id matches.
    /// </summary>
    static IngredientInfo[] Cards(int id) => GameManager.Instance.inventoryContent.Cast<Transform>()
        .Select(t => t.GetComponent<IngredientInfo>()).Where(i => i.id == id).ToArray();

    [Fact]
    public void AddedIngredientsAreListedWithTheirAmountsInTheDrawer()
    {
        OpenShop();
        M.AddIngredientToInventory(2003, 3);
        Engine.Step();
        IngredientInfo card = Assert.Single(Cards(2003));
        Assert.Equal("x 3", card.ingredientAmountText.text);
        M.AddIngredientToInventory(2003, 2);
        // Adding to an ingredient that already has a card raises that card's amount, 3 + 2 = 5,
        // instead of adding a new card.
        Assert.Equal("x 5", Assert.Single(Cards(2003)).ingredientAmountText.text);
        // The count includes the starting cards as well as the single 2003 stack.
        Assert.Equal(7, M.inventoryContent.childCount);

        var drawer = Find("Inventory").GetComponent<PanelDrawer>();
        HostInput.Tap(KeyCode.I);
        Engine.Run(0.5f);
        Assert.True(drawer.isOpen);
        Assert.Equal(drawer.openX, drawer.transform.localPosition.x);
        HostInput.Tap(KeyCode.I);
        Engine.Run(0.5f);
        Assert.False(drawer.isOpen);
        Assert.Equal(drawer.closedX, drawer.transform.localPosition.x);
    }

    [Fact]
    public void ATabShowsOnlyItsTypeOfIngredient()
    {
        OpenShop();
        Pointer.Click(Find("MineralTab"));

        foreach (IngredientInfo card in M.ingredientsInInventory.Select(i => i.GetComponent<IngredientInfo>()))
        {
            bool shown = card.type == "Mineral";
            // Cards of other types are hidden by scaling them to zero and ignoring them in the
            // layout, rather than by deactivating them.
            Assert.Equal(shown ? Vector3.one : Vector3.zero, card.transform.localScale);
            Assert.Equal(!shown, card.GetComponent<LayoutElement>().ignoreLayout);
        }
        Button tab = Find("MineralTab").GetComponent<Button>();
        // The chosen tab keeps its selected colour.
        Assert.Equal(tab.colors.selectedColor, tab.GetComponent<Image>().color);
        // The starting inventory holds two mineral cards, and only those stay visible.
        Assert.Equal(2, M.ingredientsInInventory.Count(i => i.transform.localScale == Vector3.one));
    }

    [Fact]
    public void TwoAddsOfANewIngredientInOneFrameMakeTwoStacks()
    {
        OpenShop();
        M.AddIngredientToInventory(2003, 1);
        M.AddIngredientToInventory(2003, 1);
        // The two adds happen before a single frame has passed.
        Engine.Step();
        Assert.Equal(2, Cards(2003).Length);
    }

    [Fact]
    public void ACardUsedUpLeavesTheInventory()
    {
        OpenShop();
        GameObject mint = Assert.Single(Cards(2002)).gameObject;
        GoToStation();
        Pick(0);
        Drop("Plants Box", "MINT", Find("Cauldron"));

        // Unity's bool conversion is false for a destroyed object, so this shows that the used-up
        // mint card was destroyed and also left the list.
        Assert.False(mint);
        Assert.DoesNotContain(mint, M.ingredientsInInventory);
    }

    [Fact]
    public void ClosingTheBrewRefundsTheBufferStackedById()
    {
        OpenShop();
        M.AddIngredientToInventory(2001, 1);
        GoToStation();
        Pick(0);
        Drop("Plants Box", "ROSE", Find("Cauldron"));
        Drop("Plants Box", "ROSE", Find("Cauldron"));
        Drop("Plants Box", "MINT", Find("Cauldron"));
        Assert.Equal(new[] { 2001, 2001, 2002 }, M.ingredientsBuffer);
        // Trace: 1 rose is added, 2 roses are dropped into the cauldron, and 1 stays in the stock.
        Assert.Equal(1, Amount("ROSE"));

        Pointer.Click(Find("RecipeProgressPanel(Clone)").transform.Find("CloseButton").gameObject);
        Engine.Run(0.5f);

        // The two buffered roses return to the one left in the stock, giving a single stack of 3;
        // the mint returns as 1.
        Assert.Equal(3, Assert.Single(Cards(2001)).ingredientAmount);
        Assert.Equal(1, Assert.Single(Cards(2002)).ingredientAmount);
        Assert.Empty(M.ingredientsBuffer);
        Assert.Null(Find("RecipeProgressPanel(Clone)"));
        Assert.False(M.isBrewingPotion);
    }
}
