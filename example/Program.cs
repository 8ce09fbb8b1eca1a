// The host's part: reads commands from standard input, typed or piped, until it ends.
using System;

public static class Program
{
	public static void Main()
	{
		var host = new Host();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			host.Execute(line);
		}
	}
}
