// Stand-in for a Zebra label printer on a TCP port: answers the ZPL host status query (~HS) from the
// Printer:Status setting and keeps every label it receives, in memory and in Printer:Output.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace BelvitorApi;

public class PrinterStandIn(IConfiguration configuration, ILogger<PrinterStandIn> logger) : BackgroundService
{
    private readonly TcpListener _listener = new(IPAddress.Loopback, configuration.GetValue("Printer:Port", 9100));
    private readonly string _output = configuration["Printer:Output"] ?? "printed-labels.zpl";

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public List<string> Labels { get; } = [];

    public string Status { get; set; } = configuration["Printer:Status"] ?? "Ready";

    public override Task StartAsync(CancellationToken cancellationToken)
    {
        _listener.Start();
        logger.LogInformation("Printer stand-in listening on 127.0.0.1:{Port}", Port);
        return base.StartAsync(cancellationToken);
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                var client = await _listener.AcceptTcpClientAsync(stoppingToken);
                _ = ServeAsync(client, stoppingToken);
            }
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            _listener.Stop();
        }
    }

    private async Task ServeAsync(TcpClient client, CancellationToken token)
    {
        using (client)
        {
            var stream = client.GetStream();
            var received = new StringBuilder();
            var buffer = new byte[4096];
            int read;
            while ((read = await stream.ReadAsync(buffer, token)) > 0)
            {
                received.Append(Encoding.UTF8.GetString(buffer, 0, read));
                if (received.ToString().Contains("~HS"))
                {
                    received.Replace("~HS", string.Empty);
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(HostStatus()), token);
                }
            }

            // Labels are recorded only after the client closes the connection, whereas a real
            // Zebra printer prints each format as it arrives.
            var label = received.ToString().Trim();
            if (label.Contains("^XA"))
            {
                lock (Labels)
                {
                    Labels.Add(label);
                    File.AppendAllText(_output, label + Environment.NewLine);
                }
                logger.LogInformation("Label printed:{NewLine}{Label}", Environment.NewLine, label);
            }
        }
    }

    /// <summary>The three ~HS strings: paper out and pause are fields 2 and 3 of the first, head open field 3 of the second.</summary>
    private string HostStatus()
    {
        string Flag(string status) => string.Equals(Status, status, StringComparison.OrdinalIgnoreCase) ? "1" : "0";
        // A real Zebra printer sets each flag from its own state, so several can be on at once;
        // here only the flag that Status names is set.
        return $"\u0002030,{Flag("PaperOut")},{Flag("Paused")},1245,000,0,0,0,000,0,0,0\u0003\r\n"
            + $"\u0002001,0,{Flag("HeadOpen")},0,0,2,6,0,00000000,1,000\u0003\r\n"
            + "\u00021234,0\u0003\r\n";
    }
}
