using System;

/// <summary>
/// Logging for the game code. Log prints only while debug is on (set it, or start with OKEY_DEBUG
/// set); errors always go to standard error. Safe from socket threads.
/// </summary>
public static class Tools
{
    public static bool debug = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("OKEY_DEBUG"));

    public static void Log(string message, bool show)
    {
        if (debug && show)
        {
            Console.WriteLine(message);
        }
    }

    public static void LogError(string message, object context = null, bool show = false)
    {
        Console.Error.WriteLine(context != null ? message + " (" + context + ")" : message);
    }
}
