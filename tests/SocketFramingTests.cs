using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

// The wire framing of src/SocketConnection.cs: messages end with a five-byte delimiter, and a
// piece after the last delimiter waits for the rest of its message.
public class SocketFramingTests
{
    static readonly byte[] Delimiter = { 0xC, 0xA, 0x9, 0x8, 0xB };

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
        byte[][] parts = SocketConnection.Separate(Bytes("4;hi", "|", "28;1", "|", "30;"), Delimiter);

        Assert.Equal(new[] { "4;hi", "28;1", "30;" }, parts.Select(p => Encoding.ASCII.GetString(p)).ToArray());
    }

    [Fact]
    public void SeparateEndingOnADelimiterLeavesAnEmptyTail()
    {
        byte[][] parts = SocketConnection.Separate(Bytes("4;hi", "|"), Delimiter);

        Assert.Equal(2, parts.Length);
        Assert.Empty(parts[1]);
    }

    [Fact]
    public void ContainsSequenceNeedsTheWholeDelimiter()
    {
        Assert.False(SocketConnection.ContainsSequence(new List<byte>(Bytes("ab").Concat(Delimiter.Take(4))), Delimiter));
        Assert.True(SocketConnection.ContainsSequence(new List<byte>(Bytes("ab", "|")), Delimiter));
    }
}
