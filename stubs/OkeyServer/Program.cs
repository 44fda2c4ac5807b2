// Stand-in for the game's web API / server (not rebuilt): the console start, `-- --http 8080 --tcp 9000 --account alice:secret [--package alice:super:30] [--private-room alice:Dostlar] [--daily-bonus N] [--version V]`.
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
                case "--package":
                    string[] package = value.Split(':');
                    Account paid = Accounts.Find(package[0]);
                    if (paid == null || package.Length != 3 || !paid.Grant(package[1], int.Parse(package[2])))
                        goto default;
                    i++;
                    break;
                case "--private-room":
                    string[] room = value.Split(':', 2);
                    Account member = Accounts.Find(room[0]);
                    if (member == null || room.Length != 2)
                        goto default;
                    member.PrivateRooms.Add(room[1]);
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
                    Console.Error.WriteLine("usage: --http PORT --tcp PORT --account user:password [--account ...] [--package user:social|super|charismatic:days ...] [--private-room user:name ...] [--daily-bonus N] [--version V]");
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
