// Stand-in for the Zebra printer SDK's Zebra.Sdk.Comm namespace (the real SDK is not served here):
// only the members that PrintService calls, over a real TCP socket.
using System.Net.Sockets;

namespace Zebra.Sdk.Comm;

public class ConnectionException(string message, Exception? inner = null) : Exception(message, inner);

public class TcpConnection(string address, int port)
{
    private const int TimeoutMs = 5000;
    private TcpClient? _client;

    public void Open()
    {
        try
        {
            _client = new TcpClient { ReceiveTimeout = TimeoutMs, SendTimeout = TimeoutMs };
            if (!_client.ConnectAsync(address, port).Wait(TimeoutMs))
            {
                throw new ConnectionException($"Timed out connecting to {address}:{port}");
            }
        }
        catch (Exception ex) when (ex is not ConnectionException)
        {
            Close();
            throw new ConnectionException($"Could not connect to {address}:{port}", ex);
        }
    }

    public void Write(byte[] data)
    {
        try
        {
            Stream().Write(data);
            Stream().Flush();
        }
        catch (Exception ex) when (ex is not ConnectionException)
        {
            throw new ConnectionException("Write failed", ex);
        }
    }

    /// <summary>Sends the query and reads until the reply holds the given number of ETX-ended strings.</summary>
    public string SendAndWaitForResponse(string query, int replyStrings)
    {
        Write(System.Text.Encoding.ASCII.GetBytes(query));
        var reply = new System.Text.StringBuilder();
        var buffer = new byte[512];
        try
        {
            while (reply.ToString().Count(c => c == '\u0003') < replyStrings)
            {
                var read = Stream().Read(buffer);
                if (read == 0)
                {
                    break;
                }
                reply.Append(System.Text.Encoding.ASCII.GetString(buffer, 0, read));
            }
        }
        catch (IOException ex)
        {
            throw new ConnectionException("Read failed", ex);
        }
        return reply.ToString();
    }

    public void Close()
    {
        _client?.Dispose();
        _client = null;
    }

    private NetworkStream Stream() => _client?.Connected == true
        ? _client.GetStream()
        : throw new ConnectionException("Connection is not open");
}
