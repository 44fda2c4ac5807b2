// Stand-in for the game's web API / server (not rebuilt): the console start, `-- --http 8080 --tcp 9000 --account alice:secret [--daily-bonus N] [--version V]`.
using System;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        int httpPort = 0;
        int tcpPort = 0;
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--http":
                    httpPort = int.Parse(value);
                    i++;
                    break;
                case "--tcp":
                    tcpPort = int.Parse(value);
                    i++;
                    break;
                case "--account":
                    int colon = value.IndexOf(':');
                    Accounts.Add(WebApi.NewAccount(value.Substring(0, colon), value.Substring(colon + 1), false));
                    i++;
                    break;
                case "--daily-bonus":
                    WebApi.DailyBonus = int.Parse(value);
                    i++;
                    break;
                case "--version":
                    WebApi.Version = value;
                    i++;
                    break;
                default:
                    Console.Error.WriteLine("usage: --http PORT --tcp PORT --account user:password [--account ...] [--daily-bonus N] [--version V]");
                    return 1;
            }
        }

        ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop.Set();
        };

        using (ServerHost host = ServerHost.Start(httpPort, tcpPort))
        {
            Console.WriteLine("http port " + host.HttpPort);
            Console.WriteLine("tcp port " + host.TcpPort);
            Console.WriteLine("http_proxy=http://127.0.0.1:" + host.HttpPort);
            stop.WaitOne();
        }
        return 0;
    }
}
