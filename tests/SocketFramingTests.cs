/*
 * Checks how SocketConnection splits a byte stream on a five-byte delimiter and how its connect
 * attempt ends. Bytes builds the input: each "|" part becomes the delimiter, every other part its
 * ASCII bytes. The Separate tests expect finished messages first and the unfinished tail as the
 * last element.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

// The wire framing of src/SocketConnection.cs: messages end with a five-byte delimiter, and a
// piece after the last delimiter waits for the rest of its message. Also how its connect ends.
public class SocketFramingTests
{
    static readonly byte[] Delimiter = { 0xC, 0xA, 0x9, 0x8, 0xB };

    /// <summary>
    /// For example, ("ab", "|") gives the two letters followed by the five delimiter bytes, seven
    /// bytes in all.
    /// </summary>
    static byte[] Bytes(params string[] parts)
    {
        var all = new List<byte>();
        foreach (string part in parts)
        {
            if (part == "|")
                all.AddRange(Delimiter);
            else
                all.AddRange(Encoding.ASCII.GetBytes(part));
        }
        return all.ToArray();
    }

    [Fact]
    public void SeparateKeepsTheUnfinishedTailForTheNextRead()
    {
        // "30;" has no delimiter after it, yet it still comes back as the final element.
        byte[][] parts = SocketConnection.Separate(Bytes("4;hi", "|", "28;1", "|", "30;"), Delimiter);

        Assert.Equal(new[] { "4;hi", "28;1", "30;" }, parts.Select(p => Encoding.ASCII.GetString(p)).ToArray());
    }

    [Fact]
    public void SeparateEndingOnADelimiterLeavesAnEmptyTail()
    {
        // A buffer ending exactly on a delimiter yields an empty last element, so nothing is left
        // waiting.
        byte[][] parts = SocketConnection.Separate(Bytes("4;hi", "|"), Delimiter);

        Assert.Equal(2, parts.Length);
        Assert.Empty(parts[1]);
    }

    [Fact]
    public void ContainsSequenceNeedsTheWholeDelimiter()
    {
        // Four of the five delimiter bytes are not a match.
        Assert.False(SocketConnection.ContainsSequence(new List<byte>(Bytes("ab").Concat(Delimiter.Take(4))), Delimiter));
        Assert.True(SocketConnection.ContainsSequence(new List<byte>(Bytes("ab", "|")), Delimiter));
    }

    // To a listener on the IPv6 loopback the link connects; to a port nobody listens on it is lost.
    [Theory]
    [InlineData("::1", true, "connected")]
    [InlineData("127.0.0.1", false, "lost")]
    public void ConnectEndsConnectedOrLost(string address, bool listening, string ending)
    {
        // Port 0 lets the system pick a free port; stopping the listener afterwards leaves that
        // port with nobody listening.
        TcpListener listener = new TcpListener(IPAddress.Parse(address), 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        if (!listening)
            listener.Stop();
        var endings = new BlockingCollection<string>();
        SocketConnection link = SocketConnection.createConnection(address, port);
        link.onConnect = c => endings.Add("connected");
        link.onDisconnect = (c, reason) => endings.Add("lost");
        try
        {
            link.Connect();
            // TryTake waits up to ten seconds for the first ending.
            Assert.True(endings.TryTake(out string first, 10000), "neither connected nor lost");
            Assert.Equal(ending, first);
        }
        finally
        {
            // Runs even when an assertion fails, so neither the link nor the listener stays open.
            link.CloseConnection();
            listener.Stop();
        }
    }
}
