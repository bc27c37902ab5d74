// The start: builds the scene named by the argument, as Unity would load it, then hands standard input
// to the player loop (commands in the README).
using System;
using UnityEngine;

if (args.Length == 1 && args[0] == "main") {
	Scenes.BuildMain();
} else if (args.Length == 1 && args[0] == "gui") {
	Scenes.BuildGui();
} else {
	Console.Error.WriteLine("usage: dotnet run --project example -- main|gui");
	return 2;
}
Player.Frame();
Player.Run(Console.In);
return 0;
