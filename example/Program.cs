using System;

namespace Example
{
	// Starts the game from LogoScene and reads commands from standard input, one a line:
	//   wait SECONDS | click TYPE[#N] METHOD [ARG] | pointer TYPE[#N] down|up | touch X Y | move X Y | release
	//   key escape | focus on|off | net on|off | screen | quit
	// PlayerPrefs are kept in the folder given by --data DIR or HSG_DATA (default: "persistent" beside the program).
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Environment.GetEnvironmentVariable("HSG_DATA");
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--data")
				{
					data = args[i + 1];
				}
			}
			Host.Start(data);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!Host.Execute(line))
				{
					break;
				}
			}
			return 0;
		}
	}
}
