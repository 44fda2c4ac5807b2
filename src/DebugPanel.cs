using System;

/// <summary>
/// Titled debug lines from the socket code, printed only while Tools.debug is on.
/// </summary>
public static class DebugPanel
{
    public static void Log(string title, string message)
    {
        if (Tools.debug)
        {
            Console.WriteLine("[" + title + "] " + message);
        }
    }
}
