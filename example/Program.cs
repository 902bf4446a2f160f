/*
 * Reads commands from standard input, one a line, until input ends or quit, and runs each on one
 * Player; a failing command prints its error and reading goes on.
 */
using System;
using UnityEngine;

namespace Example
{
	// The start: reads commands, one a line, and plays them on the game.
	public static class Program
	{
		public static void Main(string[] args)
		{
			Player player = new Player();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// At most four words: the fourth keeps the rest of the line, so a send argument
				// may hold spaces.
				string[] w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0)
				{
					continue;
				}
				try
				{
					switch (w[0])
					{
					case "wait":
						player.Wait(int.Parse(w[1]));
						break;
					case "until":
						bool ok = player.Until(w[1], w.Length > 2 ? int.Parse(w[2]) : 3600);
						Console.WriteLine(ok ? "scene " + w[1] : "timeout");
						break;
					case "send":
						player.Send(w[1], w[2], w.Length > 3 ? w[3] : null);
						break;
					case "tap":
						player.Tap();
						break;
					case "input":
						// The typed text is everything after the second space, spaces included.
						player.Input(w[1], line.Trim().Split(' ', 3)[2]);
						break;
					case "dump":
						Console.Write(player.Dump(w.Length > 1 ? w[1] : null));
						break;
					case "quit":
						return;
					default:
						Console.WriteLine("unknown command " + w[0]);
						break;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
			}
		}
	}
}
