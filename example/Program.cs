// The start: does the engine's part for the game's scripts. Reads one command a line and prints the screen.
using System;
using UnityEngine;

PlayScene.Build();
Console.Write(PlayScene.Screen());
for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
{
    Console.Write(PlayScene.Command(line) ? PlayScene.Screen() : "cannot do: " + line + "\n");
}
Application.Quit();
