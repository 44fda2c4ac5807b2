// Stand-in for the game's web API / server (not rebuilt): starts the web API (HTTP) and the room server (TCP) together.
using System;

public sealed class ServerHost : IDisposable
{
    public RoomServer Rooms { get; private set; }
    private WebApi webApi;
    public WebApi Web { get { return webApi; } }

    public int HttpPort, TcpPort;

    /// <summary>
    /// Port 0 picks a free port; the ports in use are in HttpPort and TcpPort.
    /// </summary>
    public static ServerHost Start(int httpPort = 0, int tcpPort = 0)
    {
        ServerHost host = new ServerHost();
        host.Rooms = new RoomServer(tcpPort);
        host.Rooms.Start();
        host.TcpPort = host.Rooms.Port;
        host.webApi = new WebApi(httpPort, host.TcpPort);
        host.HttpPort = host.webApi.Port;
        return host;
    }

    public void Dispose()
    {
        webApi.Dispose();
        Rooms.Stop();
    }
}
