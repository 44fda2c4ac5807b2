// Plays the host's part: starts the engine stand-in with the game's scenes and assets, loads the
// first scene and reads typed commands from standard input, one a line, until `quit` or the end.
// Settings come from the environment and are read by the engine stand-in: http_proxy (web
// requests) and OKEY_PREFS (PlayerPrefs file; default playerprefs.json in the working directory).
using System;
using System.Text;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        Console.InputEncoding = new UTF8Encoding(false);

        Commands commands = new Commands(Console.Out);
        try
        {
            Host.Start();
        }
        catch (Exception e)
        {
            Console.Out.WriteLine("error: " + e.Message);
        }

        string line;
        while (!commands.HasQuit && (line = Console.In.ReadLine()) != null)
        {
            commands.Run(line);
            Console.Out.Flush();
        }
        return 0;
    }
}
