using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;

// The start: sets up this machine's folders, then plays the opening of a run the way a player would:
// main menu, New Game, a difficulty, and a stretch of the first day, printing what the game does.
string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "potionshop-run");
float seconds = args.Length > 1 ? float.Parse(args[1]) : 90f;
Host.Boot.Setup(data);
Host.Boot.Start();
Engine.Run(0.5f);

Console.WriteLine($"Main menu; saves in {data}.");
Host.Play.SetTutorial(false);
Host.Play.NewGame();
Console.WriteLine($"Game scene: day {GameManager.Instance.day}, {GameManager.Instance.ingredientsInInventory.Count} ingredient stacks.");
Host.Play.ChooseDifficulty("Normal");

var seen = new System.Collections.Generic.HashSet<GameObject>();
for (float t = 0; t < seconds; t += 1f)
{
    Engine.Run(1f);
    foreach (Transform slot in GameManager.Instance.customerSpawner.customerSlots)
        foreach (Transform visitor in slot)
            if (seen.Add(visitor.gameObject))
            {
                RecipeInfo asked = visitor.GetComponentInChildren<RecipeInfo>(true);
                Console.WriteLine($"{Time.time,6:F1}s  {visitor.name} at {slot.name}" + (asked != null && asked.recipe.Id != 0 ? $" asks for {asked.recipe.Name} ({asked.goldOffered} gold, {asked.daysLeft} days)" : ""));
            }
}
var m = GameManager.Instance;
Console.WriteLine($"After {seconds} s: day {m.day}, gold {m.goldAmount}, reputation {m.reputationAmount}, {m.activeOrders.Count} orders, {Engine.Errors.Count} script errors.");
foreach (var e in Engine.Errors.Take(20))
    Console.WriteLine(e);
