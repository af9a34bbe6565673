// The example that does Unity's part: starts the scene and reads commands from standard input
// until its end or Application.Quit.
using System;
using UnityEngine;

var commands = new Host.Commands();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
	commands.Run(line, Console.Out);
