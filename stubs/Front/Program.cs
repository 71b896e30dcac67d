// Stand-in of the front program that loads the plug-in: it sets PluginContext, creates the
// plug-in, and runs the cashier's commands, one a line from standard input, against the payment
// system that the plug-in registers. The points of sale are the program's arguments.
using System.Globalization;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Host;
using Resto.Front.Api.PrivatBankPlugin;

const string Usage = "commands: pay SUM [POINT], return SUM, cancel SUM, refund SUM";

var operations = new OperationService(args.Length > 0 ? args : new[] { "Front" });
PluginContext.Log = new TextLog(new StreamWriter(Path.Combine(AppContext.BaseDirectory, "front.log"), true));
PluginContext.Operations = operations;
var points = operations.GetHostTerminalPointsOfSale().ToList();
var cashier = new User("Cashier");
var printer = new ReceiptPrinter(Console.Out);
var keyboard = new ViewManager(Console.In);

using (new PrivatBankPlugin())
{
    var processor = operations.PaymentSystems.FirstOrDefault();
    Console.WriteLine(processor == null ? "No payment system is registered" : $"Payment system {processor.PaymentSystemName} is ready");
    Order? lastOrder = null;
    IPointOfSale lastPoint = points[0];
    PaymentDataContext lastContext = new PaymentDataContext();
    string? line;
    while (processor != null && (line = Console.ReadLine()) != null)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            continue;
        }
        try
        {
            if (words.Length < 2 || !decimal.TryParse(words[1].Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var sum))
            {
                throw new ArgumentException(Usage);
            }
            switch (words[0])
            {
                case "pay":
                    var point = words.Length > 2 ? points.FirstOrDefault(p => p.Name == words[2]) : points[0];
                    var order = new Order();
                    var context = new PaymentDataContext();
                    // Passes null for the payment item, where the front passes the payment item of
                    // the order. Pay is also called directly, with no earlier call to CollectData
                    // or OnPaymentAdded.
                    processor.Pay(sum, order, null, Guid.NewGuid(), point ?? throw new ArgumentException($"No point of sale {words[2]}"),
                        cashier, operations, printer, keyboard, context);
                    (lastOrder, lastPoint, lastContext) = (order, point, context);
                    ShowSaved(context);
                    break;
                case "return":
                case "cancel":
                    if (lastOrder == null)
                    {
                        throw new InvalidOperationException("No order is paid yet");
                    }
                    if (words[0] == "return")
                        processor.ReturnPayment(sum, lastOrder.Id, Guid.Empty, Guid.NewGuid(), lastPoint, cashier, printer, keyboard, lastContext);
                    else
                        processor.EmergencyCancelPayment(sum, lastOrder.Id, Guid.Empty, Guid.NewGuid(), lastPoint, cashier, printer, keyboard, lastContext);
                    ShowSaved(lastContext);
                    break;
                case "refund":
                    processor.ReturnPaymentWithoutOrder(sum, null, Guid.Empty, points[0], cashier, printer, keyboard);
                    break;
                default:
                    throw new ArgumentException(Usage);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"error: {ex.Message}");
        }
        foreach (var message in operations.ErrorMessages)
        {
            Console.WriteLine($"message from {message.Source} for {message.Duration}: {message.Message}");
        }
        operations.ErrorMessages.Clear();
    }
}

// Shows the card data that the payment saved: the card number and the lines of its slip.
static void ShowSaved(PaymentDataContext context)
{
    var card = JsonConvert.DeserializeObject<CardPaymentItemAdditionalData>(context.CustomData ?? "null");
    if (card == null)
    {
        return;
    }
    Console.WriteLine($"card data saved: {card.Pan}");
    foreach (var slipLine in JsonConvert.DeserializeXNode(card.Receipt)!.Root!.Elements())
    {
        Console.WriteLine("  " + slipLine.Value);
    }
}
