/*
 * Wraps a TCP client socket with asynchronous connect, send and receive, appending a five-byte
 * delimiter to every sent message and cutting received bytes on the same delimiter. A caller gets
 * an instance from createConnection, sets the onConnect, onData and onDisconnect delegates, then
 * calls Connect; ConnectCallback starts a receive loop that rearms after each successful read.
 * Bytes collect in incomingData across reads, so a split message reaches onData only once its
 * delimiter arrives.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Collections.Generic;
using System.Text;

public class SocketConnection
{
    /// <summary>
    /// Size of one read; longer messages are assembled across reads in incomingData.
    /// </summary>
    public const int BufferSize = 2048;

    public delegate void OnConnect(SocketConnection con);
    public delegate void OnData(SocketConnection con, byte[] data);
    public delegate void OnDisconnect(SocketConnection con, string debugMessage);

    public OnConnect onConnect;
    public OnDisconnect onDisconnect;
    public OnData onData;

    Socket socket;
    bool isDNS = false;
    int port = 80;

    string host = string.Empty;

    public byte[] buffer = new byte[BufferSize];
    public StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Both Send overloads build their own copies of these bytes, so all three must change
    /// together.
    /// </summary>
    private byte[] delimiter = new byte[] { 0xC, 0xA, 0x9, 0x8, 0xB };
    List<byte> incomingData = new List<byte>();
    /// <summary>
    /// Static, so shared by all connections; set from Unity's Time.time by Connect and
    /// Send(string), even when nothing was sent.
    /// </summary>
    public static float lastMessageSend = 0;
    private SocketConnection()
    {
    }

    /// <summary>
    /// Only feeds the log prefix: it counts 0, 1, 2, 3, then wraps to 0.
    /// </summary>
    int sendCounter = 0;
    /// <summary>
    /// No socket yet; isDNS makes Connect resolve host through DNS instead of parsing it as a
    /// literal IP address.
    /// </summary>
    public static SocketConnection createConnection(string host, int port, bool isDNS = false)
    {
        return new SocketConnection { isDNS = isDNS, host = host, port = port };
    }

    public void CloseConnection()
    {
        if (socket != null)
            socket.Close();
    }

    /// <summary>
    /// socket is null until Connect runs, so calling this earlier throws.
    /// </summary>
    public bool IsConnected()
    {
        return socket.Connected;
    }

    public void Connect()
    {
        // Resolution and parse errors reach onDisconnect synchronously; BeginConnect returns at
        // once and its outcome arrives in ConnectCallback.
        try
        {
            IPAddress ipAddress;
            if (isDNS)
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(host);
                // Only the first resolved address is tried; the socket below takes its family.
                ipAddress = hostEntry.AddressList[0];
                Tools.Log(string.Empty + ipAddress, true);
            }
            else
            {
                ipAddress = IPAddress.Parse(host);
            }
            
            IPEndPoint endPoint = new IPEndPoint(ipAddress, port);

            socket = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            socket.NoDelay = true;
            socket.BeginConnect(endPoint, new AsyncCallback(ConnectCallback), socket);
        }
        catch (Exception ex)
        {
            DebugPanel.Log("SocketConnection Connect", ex.Message);
            if (onDisconnect != null)
                onDisconnect(this, "Bağlantı sırasında sorun oluştu.");
        }
        lastMessageSend = UnityEngine.Time.time;

    }

    void ConnectCallback(IAsyncResult ar)
    {
        // A failed connect is reported through onDisconnect, as a failed read is; onConnect is
        // never raised for that attempt.
        try
        {
            socket.EndConnect(ar);
        }
        catch (Exception ex)
        {
            DebugPanel.Log("ConnectCallback", ex.Message);
            if (onDisconnect != null)
                onDisconnect(this, "Bağlantı sırasında sorun oluştu.");
            return;
        }
        DebugPanel.Log("ConnectCallback", "Socket connected to " + socket.RemoteEndPoint.ToString());

        // Reading starts before onConnect runs, so replies to anything the handler sends are
        // already being received.
        SetupReceive();

        if (onConnect != null)
            onConnect(this);
    }

    public void Send(string data)
    {
        Tools.Log(sendCounter + "Sent >>" + data, true);
        sendCounter++;
        if (sendCounter > 3)
            sendCounter = 0;

        // The frame is the ciphertext plus the delimiter: 10 encrypted bytes become a 15-byte
        // send.
        byte[] byteData = Cryptor.Encrypt(data, "ENCRYPTION_KEY_PLACEHOLDER");
        byte[] delimiter = new byte[] { 0xC, 0xA, 0x9, 0x8, 0xB };
        byte[] temp = new byte[byteData.Length + delimiter.Length];
        byteData.CopyTo(temp, 0);
        delimiter.CopyTo(temp, byteData.Length);
        byteData = temp;

        // When not connected, the frame is dropped without an error.
        if (socket.Connected)
            socket.BeginSend(byteData, 0, byteData.Length, SocketFlags.None, new AsyncCallback(SendCallback), socket);
        lastMessageSend = UnityEngine.Time.time;
    }

    /// <summary>
    /// Same framing as Send(string), without encryption or updating lastMessageSend.
    /// </summary>
    public void Send(byte[] data)
    {
        Tools.Log(">>" + data, true);
        byte[] byteData = data;

        byte[] delimiter = new byte[] { 0xC, 0xA, 0x9, 0x8, 0xB }; //12 10 9 8 11
        byte[] temp = new byte[byteData.Length + delimiter.Length];
        byteData.CopyTo(temp, 0);
        delimiter.CopyTo(temp, byteData.Length);
        byteData = temp;

        if (socket.Connected)
            socket.BeginSend(byteData, 0, byteData.Length, SocketFlags.None, new AsyncCallback(SendCallback), socket);
    }

    /// <summary>
    /// Send failures are only logged and never reach onDisconnect.
    /// </summary>
    void SendCallback(IAsyncResult ar)
    {
        try
        {
            int bytesSent = socket.EndSend(ar);
            Tools.Log("Sent " + bytesSent + " bytes to server.", true);
        }
        catch (Exception ex)
        {
            Tools.Log(string.Empty + ex.Message, true);
        }
    }

    void SetupReceive()
    {
        // Called after connecting and at the end of each successful read, so reads run one after
        // another over the shared buffer.
        socket.BeginReceive(buffer, 0, BufferSize, SocketFlags.None, ReceiveCallback, socket);
    }

    void ReceiveCallback(IAsyncResult ar)
    {
        try
        {
            int bytesReceived = socket.EndReceive(ar);

            if (bytesReceived > 0)
            {
                for (int i = 0; i < bytesReceived; i++)
                {
                    incomingData.Add(buffer[i]);
                }

                if (ContainsSequence(incomingData, delimiter))
                {
                    // The last part follows the final delimiter and is kept for the next read:
                    // with AB, delimiter, C buffered, onData gets AB and incomingData keeps C.
                    byte[][] dividedData = Separate(incomingData.ToArray(), delimiter);
                    for (int i = 0; i < dividedData.Length - 1; i++)
                    {
                        if (onData != null)
                            onData(this, dividedData[i]);
                    }
                    incomingData.Clear();
                    byte[] pieceOfData = dividedData[dividedData.Length - 1];
                    for (int i = 0; i < pieceOfData.Length; i++)
                    {
                        incomingData.Add(pieceOfData[i]);
                    }

                }

                SetupReceive();
            }
            else
            {
                DebugPanel.Log("SocketLost", "Client " + socket.RemoteEndPoint + ", disconnected");

                if (onDisconnect != null)
                {
                    incomingData.Clear();
                    onDisconnect(this, "Bağlantınızı yenileyin.");
                }
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
        }
        catch (SocketException ex)
        {
            DebugPanel.Log("SocketLost ex", ex.Message);
            onDisconnect(this, "Bağlantı sırasında sorun oluştu.");
        }
        catch (Exception ex)
        {
            DebugPanel.Log("SocketLost ex", ex.Message);
            onDisconnect(this, "Bağlantı sırasında sorun oluştu.");
        }
    }

    /// <summary>
    /// Tries start offsets 0 to Count minus toFind.Length: 7 bytes and a 5-byte pattern try 0, 1
    /// and 2.
    /// </summary>
    public static bool ContainsSequence(List<byte> toSearch, byte[] toFind)
    {
        for (int i = 0; i + toFind.Length < toSearch.Count + 1; i++)
        {
            bool found = true;
            for (int j = 0; j < toFind.Length; j++)
            {
                if (toSearch[i + j] != toFind[j])
                {
                    found = false;
                    break;
                }
            }
            if (found)
            {
                return found;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives one part more than there are separator matches, empty ones included: A, sep, B, sep
    /// yields A, B and an empty part.
    /// </summary>
    public static byte[][] Separate(byte[] source, byte[] separator)
    {
        List<byte[]> Parts = new List<byte[]>();
        int Index = 0, i = 0;
        byte[] Part;

        for (i = 0; i < source.Length; ++i)
        {
            if (Equals(source, separator, i))
            {
                Part = new byte[i - Index];
                Array.Copy(source, Index, Part, 0, Part.Length);
                Parts.Add(Part);
                Index = i + separator.Length;
                i += separator.Length - 1;
            }
        }
        Part = new byte[source.Length - Index];
        Array.Copy(source, Index, Part, 0, Part.Length);
        Parts.Add(Part);

        return Parts.ToArray();
    }

    /// <summary>
    /// A separator running past the end of source is no match, so a partial delimiter at the tail
    /// stays in the last part.
    /// </summary>
    private static bool Equals(byte[] source, byte[] separator, int index)
    {
        for (int i = 0; i < separator.Length; ++i)
            if (index + i >= source.Length || source[index + i] != separator[i])
                return false;
        return true;
    }

    /// <summary>
    /// Ends a part once delimiter.Length - 1 bytes have matched: for X, Y and the five delimiter
    /// bytes, index 5 completes it, data gets 5 - 5 + 2 - 0 = 2 bytes and startIndex moves to 7.
    /// Empty parts are dropped.
    /// </summary>
    public static byte[][] SeperateByDelimiter(byte[] source, byte[] delimiter)
    {

        List<byte[]> Parts = new List<byte[]>();
        int delimiterIndex = 0;
        int startIndex = 0;

        string bytesText = string.Empty;

        for (int i = 0; i < source.Length; i++)
        {
            bytesText += source[i] + ",";

            if (source[i] == delimiter[delimiterIndex])
            {
                delimiterIndex += 1;

                if (delimiterIndex == delimiter.Length - 1)
                {
                    byte[] data = new byte[i - delimiter.Length + 2 - startIndex];
                    for (int j = 0; j < data.Length; j++)
                    {
                        data[j] = source[startIndex + j];
                    }
                    startIndex = i + 2;
                    delimiterIndex = 0;

                    if (data.Length > 0)
                        Parts.Add(data);
                }
            }
            else
            {
                delimiterIndex = 0;
                // Bytes after the last delimiter are added only here, when the final source byte
                // fails to match.
                if (i == source.Length - 1)
                {
                    byte[] data = new byte[i + 1 - startIndex];
                    for (int j = 0; j < data.Length; j++)
                    {
                        data[j] = source[startIndex + j];
                    }

                    if (data.Length > 0)
                        Parts.Add(data);
                }
                else if (source[i] == delimiter[0])
                    delimiterIndex += 1;
            }
        }

        return Parts.ToArray();
    }
}
