// Stand-in for the game's web API / server (not rebuilt): starts the web API (HTTP) and the room server (TCP) together.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public sealed class ServerHost : IDisposable
{
    public RoomServer Rooms { get; private set; }
    public WebApi Web { get; private set; }

    public int HttpPort { get { return Web.Port; } }
    public int TcpPort { get { return Rooms.Port; } }

    /// <summary>
    /// Port 0 picks a free port; the ports in use are in HttpPort and TcpPort.
    /// </summary>
    public static ServerHost Start(int httpPort = 0, int tcpPort = 0)
    {
        ServerHost host = new ServerHost();
        host.Rooms = new RoomServer(tcpPort);
        host.Web = new WebApi(httpPort, host.TcpPort);
        return host;
    }

    public void Dispose()
    {
        Web.Dispose();
        Rooms.Stop();
    }

    /// <summary>
    /// Listens on the loopback address (port 0: any free port) and serves each client on a thread
    /// of its own, until the listener is stopped.
    /// </summary>
    public static TcpListener Listen(int port, Action<TcpClient> serve)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        StartThread(() =>
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                StartThread(() => serve(client));
            }
        });
        return listener;
    }

    public static void StartThread(ThreadStart work)
    {
        Thread thread = new Thread(work);
        thread.IsBackground = true;
        thread.Start();
    }
}
