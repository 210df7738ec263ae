/*
 * Drives a headless run from the command line, where the arguments give the save folder and the
 * run length. Boot prepares and starts the host, and Play starts a Normal game with the tutorial
 * off. A loop then advances Engine one second per step while polling the customer slots and the
 * shop timer. Two sets and a flag make each visitor, each order and the day's end print only once.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;

// The start: sets up this machine's folders, then plays the opening of a run the way a player would:
// main menu, New Game, a difficulty, and the first day, printing what the game does.
string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "potionshop-run");
float seconds = args.Length > 1 ? float.Parse(args[1]) : 240f;
Host.Boot.Setup(data);
Host.Boot.Start();
Engine.Run(0.5f);

Console.WriteLine($"Main menu; saves in {data}.");
Host.Play.SetTutorial(false);
Host.Play.NewGame();
GameManager m = GameManager.Instance;
Console.WriteLine($"Day {m.day}: gold {m.goldAmount}, reputation {m.reputationAmount}, {m.ingredientsInInventory.Count} kinds of ingredients.");
Host.Play.ChooseDifficulty("Normal");
Host.Play.ConfirmCustomization();

var seen = new System.Collections.Generic.HashSet<GameObject>();
var offers = new System.Collections.Generic.HashSet<RecipeInfo>();
ShopTimer timer = m.shopParent.GetComponent<ShopTimer>();
bool dayOver = false;
// Steps are whole seconds, so a fractional length rounds up: a length of 2.5 runs t = 0, 1 and 2,
// which is three seconds.
for (float t = 0; t < seconds; t += 1f)
{
    Engine.Run(1f);
    foreach (Transform slot in m.customerSpawner.customerSlots)
        foreach (Transform visitor in slot)
        {
            // seen.Add returns false for a visitor already printed, so each visitor prints once
            // however many steps it stays at the counter.
            if ((visitor.tag != "Untagged" || visitor.GetComponent<Customer>() != null) && seen.Add(visitor.gameObject))
                Console.WriteLine($"{Time.time,6:F1}s  {visitor.name.Replace("(Clone)", "")} comes to the counter");
            RecipeInfo asked = visitor.GetComponentInChildren<RecipeInfo>();
            if (asked != null && asked.localizedRecipeName != "" && offers.Add(asked))
                Console.WriteLine($"{Time.time,6:F1}s    and asks for {asked.localizedRecipeName.Replace("/z", ",")} ({asked.goldOffered} gold, {asked.daysLeft} days)");
        }
    if (!dayOver && timer.didLastCustomerLeave)
    {
        dayOver = true;
        Console.WriteLine($"{Time.time,6:F1}s  The day is over: gold {m.goldAmount}, reputation {m.reputationAmount}.");
    }
}
Console.WriteLine($"After {seconds} s: day {m.day}, gold {m.goldAmount}, reputation {m.reputationAmount}, {m.activeOrders.Count} orders, {Engine.Errors.Count} script errors.");
foreach (var e in Engine.Errors.Take(20))
    Console.WriteLine(e);
