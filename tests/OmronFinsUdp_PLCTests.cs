using System;
using System.Net;
using System.Net.Sockets;
using Models;
using Obdelor.ConnctionHelper;
using Stubs;
using Xunit;

public class OmronFinsUdp_PLCTests
{
    private static OmronFinsUdp_PLC Connect(int port)
    {
        return new OmronFinsUdp_PLC(new OmronConfigData { IpAddress = "127.0.0.1", Port = port, ReceiveTimeout = 1000, SA1 = 10 });
    }

    [Fact]
    public void WritesAndReadsBackEachKind()
    {
        using var plcStandIn = new OmronPlcStandIn();
        var plc = Connect(plcStandIn.Port);

        Assert.True(plc.WritePLC_singleBool("W10.3", true));
        Assert.True(plc.ReadPLC_singleBool("W10.3"));
        Assert.Equal(new[] { false, false, false, true, false }, plc.ReadPLC_BoolAarry("W10.0", 5));
        Assert.True(plc.WritePLC_UshortArray("D100", new ushort[] { 1, 65535 }));
        Assert.Equal(new ushort[] { 1, 65535 }, plc.ReadPLC_UshortArray("D100", 2));
        Assert.True(plc.WritePLC_ShortArray("H0", new short[] { -2, 300 }));
        Assert.Equal(new short[] { -2, 300 }, plc.ReadPLC_ShortArray("H0", 2));
        Assert.True(plc.WritePLC_singleInt32("D200", -123456));
        Assert.Equal(-123456, plc.ReadPLC_SingleInt32("D200"));
        // long.MinValue + 5 fills all four words and sets the sign bit.
        Assert.True(plc.WritePLC_singleInt64("A0", long.MinValue + 5));
        Assert.Equal(long.MinValue + 5, plc.ReadPLC_SingleInt64("A0"));
        Assert.True(plc.WritePLC_singleFloat("CIO100", 1.5f));
        Assert.Equal(1.5f, plc.ReadPLC_singleFloat("CIO100"));
        Assert.True(plc.WritePLC_singleDouble("D300", Math.PI));
        Assert.Equal(Math.PI, plc.ReadPLC_singleDouble("D300"));
        // HELLO takes three words, one of them padded with '\0'. Reading four words returns three
        // pad characters as well, and they must be removed for the equality to hold.
        Assert.True(plc.WritePLC_String("D400", "HELLO"));
        Assert.Equal("HELLO", plc.ReadPLC_singleString("D400", 4));
    }

    [Fact]
    public void WithNothingListeningReadsGiveDefaultsAndWritesFail()
    {
        // Bind a free port, then release it so nothing listens there. The exchange then either
        // fails or times out after ReceiveTimeout.
        int port;
        using (var free = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            port = ((IPEndPoint)free.Client.LocalEndPoint).Port;
        }
        var plc = Connect(port);

        Assert.Equal(0, plc.ReadPLC_SingleInt32("D0"));
        Assert.Null(plc.ReadPLC_singleString("D0", 2));
        Assert.False(plc.WritePLC_singleInt32("D0", 1));
    }
}
