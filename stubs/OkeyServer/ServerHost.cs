// Stand-in for the game's web API / server (not rebuilt): starts the web API (HTTP) and the room server (TCP) together.
using System;

public sealed class ServerHost : IDisposable
{
    private RoomServer roomServer;
    private WebApi webApi;

    public int HttpPort, TcpPort;

    /// <summary>
    /// Port 0 picks a free port; the ports in use are in HttpPort and TcpPort.
    /// </summary>
    public static ServerHost Start(int httpPort = 0, int tcpPort = 0)
    {
        ServerHost host = new ServerHost();
        host.roomServer = new RoomServer(tcpPort);
        host.roomServer.Start();
        host.TcpPort = host.roomServer.Port;
        host.webApi = new WebApi(httpPort, host.TcpPort);
        host.HttpPort = host.webApi.Port;
        return host;
    }

    public void Dispose()
    {
        webApi.Dispose();
        roomServer.Stop();
    }
}
