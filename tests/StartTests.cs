using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The start: the main menu, New Game and the first day, the way README's start command plays it.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void NewGameReachesDayOneWithStarterIngredientsAndCustomersArrive()
    {
        Host.Boot.Start();
        Engine.Step();
        Host.Play.SetTutorial(false);
        Host.Play.NewGame();

        GameManager m = GameManager.Instance;
        Assert.Equal(1, m.day);
        var stock = m.ingredientsInInventory.Select(i => i.GetComponent<IngredientInfo>()).ToDictionary(i => i.id, i => i.ingredientAmount);
        Assert.Equal(new[] { 2001, 2013, 2012, 2002, 2022, 2016 }, stock.Keys);
        Assert.Equal(new[] { 2, 2, 2, 1, 1, 1 }, stock.Values);

        Host.Play.ChooseDifficulty("Normal");
        Assert.True(Engine.RunUntil(() => m.customerSpawner.customerSlots.Any(slot => slot.childCount > 0), 15f));
    }
}
