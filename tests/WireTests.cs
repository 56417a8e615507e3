/*
 * Sends a list of protocol messages through the client's framing and decoding and checks that they
 * come back in order and unchanged, however the bytes are split. The first test serialises each
 * message with ProtocolToBinary and feeds the joined bytes to ProtocolComplete in chunks of 1, 3,
 * 50 or 100000 bytes. Each completed payload goes to ProtocolReceived, and the test collects what
 * its events raise. The second test checks the errors for an unknown type name and for a header of
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BT.Network;
using BT.Network.ProBase;
using BT.Network.Protocols;
using Xunit;

/// <summary>
/// Wire: TalvoviaTool's frames, joined by ProtocolComplete as a socket delivers them in
/// chunks, decoded by ProtocolReceived to the event of each protocol's class.
/// </summary>
public class WireTests
{
    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(50)]
    [InlineData(100000)]
    public void FramesComeOutWholeAndDecodedWhateverTheChunks(int chunk)
    {
        World.Fresh();
        ProtocolBase[] sent =
        {
            new M2C_Login() { Result = (uint)DEFINE.RESULT.OK, pIP = "127.0.0.1", nPort = 7001, lKey = long.MaxValue },
            new C2B_Login() { lKey = 5 },
            new B2C_ClientLogin() { LoginData = new LoginData() { Aid = 7, NickName = "熊貓", GamePoint = 1234 } },
            new Reset() { GetOrSetResetType = DEFINE.SERVER_VALUE_TYPE.RESET_MONTH },
            new GetRankData() { Aid = 7, RankData = new[] { new LoginData() { Aid = 2, NickName = "Top", GamePoint = 9000 } } },
            new MaxConnect(),
            new B2C_DisconnectClient() { uResult = (uint)DEFINE.RESULT.ACCOUNTORPASSWORD_INVALID },
        };
        // Each handler adds to one shared list, so got keeps the order of arrival across every
        // protocol type.
        List<ProtocolBase> got = new List<ProtocolBase>();
        ProtocolReceived received = new ProtocolReceived();
        received.OnM2C_LoginReceived += (s, p) => got.Add(p);
        received.OnB2C_ClientLoginReceived += (s, p) => got.Add(p);
        received.OnResetReceived += (s, p) => got.Add(p);
        received.OnGetRankDataReceived += (s, p) => got.Add(p);
        received.OnMaxConnectReceived += (s, p) => got.Add(p);
        received.OnB2C_DisconnectClientReceived += (s, p) => got.Add(p);
        ProtocolComplete complete = new ProtocolComplete();
        // Each whole frame that ProtocolComplete assembles goes straight to OnProtocolReceived,
        // with a null sender.
        complete.CompleteProtocolEvent += payload => received.OnProtocolReceived(null, payload);

        byte[] wire = sent.SelectMany(p => p.ProtocolToBinary()).ToArray();
        // With chunk 100000 the whole stream arrives in one call holding several frames; with
        // chunk 1 every byte arrives alone.
        for (int i = 0; i < wire.Length; i += chunk)
            complete.ReceiveData(wire.Skip(i).Take(chunk).ToArray());

        // C2B_Login has no event on the client: it is passed over.
        ProtocolBase[] expected = sent.Where(p => !(p is C2B_Login)).ToArray();
        // Types are compared in send order, and the UTF-8 text of Pack compares field values such
        // as NickName and the long.MaxValue key without relying on per-class equality.
        Assert.Equal(expected.Select(p => p.GetType()), got.Select(p => p.GetType()));
        Assert.Equal(expected.Select(p => Encoding.UTF8.GetString(p.Pack())), got.Select(p => Encoding.UTF8.GetString(p.Pack())));
    }

    [Fact]
    public void ABrokenFrameIsRefused()
    {
        World.Fresh();
        ProtocolReceived received = new ProtocolReceived();
        // An unknown type name in the payload throws FormatException; four bytes reading -1 make
        // ProtocolComplete throw InvalidDataException.
        Assert.Throws<FormatException>(() => received.OnProtocolReceived(null, Encoding.UTF8.GetBytes("BT.Network.Protocols.Nope\n{}")));
        Assert.Throws<System.IO.InvalidDataException>(() => new ProtocolComplete().ReceiveData(BitConverter.GetBytes(-1)));
    }
}
