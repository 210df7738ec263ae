using System;
using System.IO;
using StandIn;

// The start: sets up this machine's folders, loads the main menu and runs the player loop.
string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "potionshop-run");
Host.Boot.Setup(data);
Host.Boot.Start();
Engine.Run(1f);
Console.WriteLine($"Main menu loaded; saves in {data}; {Engine.Errors.Count} script errors.");
