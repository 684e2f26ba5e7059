/*
 * The start: what Unity does for the game here. Registers the scenes, loads the main menu, runs
 * frames and reads the player's commands from standard input (see Commands).
 */
using System;
using UnityEngine;

namespace Host {
	public static class Program {
		/// <summary>Game seconds run after the menu loads, so its panels have opened (chosen).</summary>
		private const float StartSeconds=1f;

		public static void Main(){
			Scenes.Register();
			Engine.LoadScene(0);
			Engine.Run(StartSeconds);
			Commands.Execute("show");
			string line;
			while((line=Console.ReadLine())!=null){
				if(Console.IsInputRedirected) Console.WriteLine("> "+line);
				if(!Commands.Execute(line)) break;
			}
		}
	}
}
