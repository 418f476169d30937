/*
 * Runs the example named by the first argument, with the second as the output folder (default
 * "."); a missing or unknown name prints the usage and returns 1.
 */
using System;

namespace Examples
{
	/// <summary>
	/// The libraries' examples: Examples.exe core|charts|reports|controls [output folder]
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment for the controls example.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			string what = args.Length > 0 ? args[0] : "";
			string dir = args.Length > 1 ? args[1] : ".";
			switch (what)
			{
				case "core": CoreExample.Run(); return 0;
				case "charts": ChartsExample.Run(dir); return 0;
				case "reports": ReportsExample.Run(dir); return 0;
				case "controls": ControlsExample.Run(); return 0;
			}
			Console.Error.WriteLine("usage: Examples.exe core|charts|reports|controls [output folder]");
			return 1;
		}
	}
}
