using System;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

// The game keeps its state in static singletons (GameManager.Instance, Save.instance, ...), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh run per test: its own save folder, the host's scenes registered, nothing loaded yet. A script exception
/// during the engine's messages fails the test unless the test takes it out of Engine.Errors.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static GameManager M => GameManager.Instance;

    /// <summary>How many of the ingredient the inventory holds.</summary>
    protected static int Stock(int id) => M.ingredientsInInventory.Select(i => i.GetComponent<IngredientInfo>()).Where(i => i.id == id).Sum(i => i.ingredientAmount);

    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "potionshop-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Boot.Setup(DataFolder);
        UnityEngine.Random.InitState(1234);
    }

    public virtual void Dispose()
    {
        var errors = Engine.Errors.ToArray();
        Engine.Reset();
        try
        {
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
        Assert.True(errors.Length == 0, "Script errors: " + string.Join("\n", (object[])errors));
    }
}
