// Stand-in of the PrivatBank card terminal, a device that is not here: a WebSocket server on
// 127.0.0.1 that answers the plug-in's JSON requests from what it is sent and what it remembers.
using System.Globalization;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Terminal;

public static class TerminalServer
{
    /// <summary>The address of the plug-in's default settings (Ip, Port).</summary>
    public const string DefaultUrl = "http://127.0.0.1:3000";

    public static async Task Main(string[] args)
    {
        await Start(args).WaitForShutdownAsync();
    }

    /// <summary>Starts the terminal at --urls, or at DefaultUrl; stop it by disposing the result.</summary>
    public static WebApplication Start(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (builder.Configuration["urls"] == null)
        {
            builder.WebHost.UseUrls(DefaultUrl);
        }
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        var terminal = new CardTerminal();
        app.UseWebSockets();
        app.Map("/", async context =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            var buffer = new byte[16 * 1024];
            while (true)
            {
                using var message = new MemoryStream();
                WebSocketReceiveResult frame;
                do
                {
                    frame = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (frame.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                        return;
                    }
                    message.Write(buffer, 0, frame.Count);
                } while (!frame.EndOfMessage);
                var reply = terminal.Answer(Encoding.UTF8.GetString(message.ToArray()));
                await socket.SendAsync(Encoding.UTF8.GetBytes(reply), WebSocketMessageType.Text, true, CancellationToken.None);
            }
        });
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }
}

/// <summary>Approves purchases and refunds against what it remembers of earlier purchases.</summary>
public class CardTerminal
{
    private const string AcquirerId = "ПриватБанк 0000001";
    private const string TerminalId = "S1A00001";

    private record Purchase(string Merchant, string Pan, decimal Left);

    private readonly Dictionary<string, Purchase> purchases = new();
    private readonly object sync = new();

    public string Answer(string text)
    {
        JsonNode? request;
        try
        {
            request = JsonNode.Parse(text);
        }
        catch (JsonException)
        {
            request = null;
        }
        var method = request?["method"]?.ToString();
        var fields = request?["params"];
        var amount = fields?["amount"]?.ToString();
        var merchant = fields?["merchantId"]?.ToString();
        var rrn = fields?["rrn"]?.ToString();
        Console.WriteLine($"{method ?? "?"}: amount={amount} merchantId={merchant} rrn={rrn}");
        var validSum = decimal.TryParse(amount, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var sum) && sum > 0;
        lock (sync)
        {
            switch (method)
            {
                case "Purchase" when !validSum:
                    return Reply(method, false, null, new { amount, responseCode = "0013" });
                // Approves each Purchase with a positive amount at once, with no card and no bank,
                // where a real terminal waits for the card and the bank's answer. The PAN is made
                // up from 4111**** and the last four digits of the new 12-digit RRN, so RRN
                // 123456789012 gives 4111****9012.
                case "Purchase":
                    var newRrn = NewRrn();
                    var bought = purchases[newRrn] = new Purchase(merchant ?? "", "4111****" + newRrn.Substring(8), sum);
                    return Approve(method, "Оплата", newRrn, bought, sum);
                case "ServiceRefund":
                    if (rrn == null || !purchases.TryGetValue(rrn, out var purchase))
                        return Reply(method, true, $"Transaction with RRN {rrn} not found", null);
                    if (!validSum)
                        return Reply(method, true, $"Invalid refund amount {amount}", null);
                    if (sum > purchase.Left)
                        return Reply(method, true, $"Refund of {Money(sum)} exceeds what is left of the purchase, {Money(purchase.Left)}", null);
                    purchases[rrn] = purchase with { Left = purchase.Left - sum };
                    return Approve(method, "Повернення", NewRrn(), purchase, sum);
                default:
                    return Reply(method, true, request == null ? "Request is not JSON" : $"Unknown method {method}", null);
            }
        }
    }

    private string Approve(string method, string operation, string rrn, Purchase purchase, decimal sum)
    {
        // A random six-digit number, not a code from the bank.
        var approvalCode = Random.Shared.Next(100000, 1000000).ToString();
        var receipt = "<div><div>" + AcquirerId + "</div>"
            + "<div id=\"receipt_header\">  ПриватБанк  </div>"
            + $"<div id=\"oper\">{operation}</div>"
            + $"<div id=\"masked_pan\">VISA{purchase.Pan}</div>"
            + "<div id=\"aid\">AID: A0000000031010</div></p>"
            + "<div class=\"block5\"><div>"
            + $"<div id=\"terminal_name\">Термінал: {TerminalId}</div>"
            + $"<div id=\"approval_code\">Код авторизації: {approvalCode}</div>"
            + $"<div id=\"rrn\">RRN: {rrn}</div>"
            + "</div></div>"
            + $"<div>Сума: {Money(sum)} UAH</div>"
            + $"<div>Мерчант: {purchase.Merchant}</div></div>";
        return Reply(method, false, "", new
        {
            amount = Money(sum),
            approvalCode,
            merchant = purchase.Merchant,
            pan = purchase.Pan,
            receipt,
            responseCode = "0000",
            rrn,
            terminalId = TerminalId
        });
    }

    private static string Reply(string? method, bool error, string? errorDescription, object? @params) =>
        JsonSerializer.Serialize(new { method, step = 0, @params, error, errorDescription });

    private string NewRrn()
    {
        string rrn;
        do
        {
            rrn = Random.Shared.NextInt64(100_000_000_000, 1_000_000_000_000).ToString();
        } while (purchases.ContainsKey(rrn));
        return rrn;
    }

    private static string Money(decimal sum) => sum.ToString("F2", CultureInfo.InvariantCulture);
}
