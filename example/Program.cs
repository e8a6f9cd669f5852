// The start: builds the scene and reads commands, one a line, from standard input.
using System;
using UnityEngine;

namespace Mivilor
{
	public static class Program
	{
		public static void Main()
		{
			Host host = new Host();
			Console.WriteLine("Mivilor " + Application.version + ": wait S, call TYPE METHOD [ARGS], set PATH VALUE, get PATH, click right, focus on|off, quit, show");
			string sLine;
			while (!Engine.bQuit && null != (sLine = Console.ReadLine()))
			{
				Console.WriteLine(host.Run(sLine));
			}
		}
	}
}
