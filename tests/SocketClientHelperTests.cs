/*
 * Tests SocketClientHelper over loopback TCP. One test sends and reads against a one-shot server
 * that answers "ACK " plus what it received. The other has a connect fail before a later connect
 * to the same port succeeds.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ToolHelper;
using Xunit;

public class SocketClientHelperTests
{
    [Fact]
    public async Task SendsTextAndReadsTheReply()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var server = Task.Run(() =>
        {
            using var client = listener.AcceptTcpClient();
            var stream = client.GetStream();
            var buffer = new byte[64];
            int count = stream.Read(buffer);
            stream.Write(Encoding.ASCII.GetBytes("ACK " + Encoding.ASCII.GetString(buffer, 0, count)));
        });
        var helper = new SocketClientHelper(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
        bool connected = false;

        // The asserts below read connected right after this call, so the callback must have run
        // before ConnectClient returns.
        helper.ConnectClient(result => connected = result);
        string reply = null;

        Assert.True(connected);
        Assert.True(helper.send("PING"));
        Assert.True(helper.Read(ref reply));
        Assert.Equal("ACK PING", reply);
        helper.DisConnectClient();
        await server;
        listener.Stop();
    }

    [Fact]
    public void FailedConnectReportsFalseAndALaterConnectSucceeds()
    {
        // Reserve a port, then stop listening so the first connect is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var helper = new SocketClientHelper(IPAddress.Loopback, port);
        bool? connected = null;

        helper.ConnectClient(result => connected = result);
        // connected is nullable, so a callback that never ran leaves it null and the assert fails
        // here.
        Assert.False(connected);

        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        // The same helper retries once a listener is on the port again.
        helper.ConnectClient(result => connected = result);
        Assert.True(connected);
        helper.DisConnectClient();
        listener.Stop();
    }
}
