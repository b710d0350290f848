// Starts the host, then runs the commands read from standard input until quit or end of input.
public static class Program
{
	public static void Main(string[] args)
	{
		HostApp.Start(args);
		string line;
		while ((line = System.Console.ReadLine()) != null)
			if (!HostApp.Execute(line, System.Console.Out)) break;
	}
}
