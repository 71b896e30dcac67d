using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.Host;
using Resto.Front.Api.PrivatBankPlugin;
using Resto.Front.Api.PrivatBankPlugin.Res;
using Terminal;

namespace Tests;

/// <summary>The terminal stand-in on a loopback port, and the plug-in started by the front and pointed at it.</summary>
public sealed class TerminalFixture : IDisposable
{
    public readonly WebApplication Terminal;
    public readonly OperationService Operations;
    private readonly PrivatBankPlugin plugin;

    public TerminalFixture()
    {
        // The terminal listens on a free port, and the plug-in is built while Port names that
        // port. The plug-in is used after the Setting scope closes, so the tests rely on the port
        // it took when created.
        var port = Front.FreePort();
        Terminal = TerminalServer.Start(new[] { "--urls", $"http://127.0.0.1:{port}" });
        Operations = Front.SetContext("Bar");
        using (Front.Setting("Port", port))
        {
            plugin = new PrivatBankPlugin();
        }
    }

    public void Dispose()
    {
        // Disposing the plug-in first drops its payment system from Operations, and only then is
        // the terminal stopped.
        plugin.Dispose();
        Terminal.DisposeAsync().AsTask().Wait();
    }
}

public class TerminalTests : IClassFixture<TerminalFixture>, IDisposable
{
    private readonly TerminalFixture fixture;
    private readonly StringWriter printed = new();
    /// <summary>
    /// The field initializer runs before the constructor switches the culture, so this keeps the
    /// runner's culture for Dispose to put back.
    /// </summary>
    private readonly CultureInfo culture = CultureInfo.CurrentCulture;

    /// <summary>The front runs where a comma separates decimals; the terminal still takes sums with a dot.</summary>
    public TerminalTests(TerminalFixture fixture)
    {
        this.fixture = fixture;
        CultureInfo.CurrentCulture = new CultureInfo("uk-UA");
    }

    public void Dispose() => CultureInfo.CurrentCulture = culture;
    /// <summary>
    /// The one payment system the plug-in registered with the shared OperationService.
    /// </summary>
    private IPaymentProcessor Processor => fixture.Operations.PaymentSystems[0];

    /// <summary>
    /// Pays for a new order at the first point of sale, Bar, printing into printed. The keyboard
    /// returns null at once. The context keeps the rollback data and card data that the payment
    /// saved.
    /// </summary>
    private PaymentDataContext Pay(decimal sum)
    {
        var context = new PaymentDataContext();
        Processor.Pay(sum, new Order(), null, Guid.NewGuid(), fixture.Operations.GetHostTerminalPointsOfSale().First(),
            new User("Cashier"), fixture.Operations, new ReceiptPrinter(printed), new ViewManager(TextReader.Null), context);
        return context;
    }

    /// <summary>
    /// Refunds against the context of an earlier Pay. An ordinary return always passes a fresh
    /// order id, while an emergency cancel passes orderId, which stays null unless given.
    /// </summary>
    private void Return(decimal sum, PaymentDataContext context, bool emergency = false, Guid? orderId = null)
    {
        var pos = fixture.Operations.GetHostTerminalPointsOfSale().First();
        if (emergency)
            Processor.EmergencyCancelPayment(sum, orderId, Guid.Empty, Guid.NewGuid(), pos, new User("Cashier"), new ReceiptPrinter(printed), new ViewManager(TextReader.Null), context);
        else
            Processor.ReturnPayment(sum, Guid.NewGuid(), Guid.Empty, Guid.NewGuid(), pos, new User("Cashier"), new ReceiptPrinter(printed), new ViewManager(TextReader.Null), context);
    }

    /// <summary>
    /// Refunds with no payment context. The keyboard yields typed, which the plug-in takes as the
    /// RRN to refund.
    /// </summary>
    private void RefundWithoutOrder(decimal sum, string typed) =>
        Processor.ReturnPaymentWithoutOrder(sum, null, Guid.Empty, fixture.Operations.GetHostTerminalPointsOfSale().First(),
            new User("Cashier"), new ReceiptPrinter(printed), new ViewManager(new StringReader(typed)));

    /// <summary>
    /// The RRN the terminal gave the purchase, read back from the rollback data that Pay stored as
    /// a Response.
    /// </summary>
    private static string Rrn(PaymentDataContext context) => context.GetRollbackData<Response>().@params.Rrn;

    private static CardPaymentItemAdditionalData Card(PaymentDataContext context) =>
        JsonConvert.DeserializeObject<CardPaymentItemAdditionalData>(context.CustomData)!;

    [Fact]
    public void ApprovedPaymentSavesCardAndSlip()
    {
        // 12.5 must reach the terminal with a dot, not the uk-UA form 12,5. The terminal's
        // invariant parse would reject 12,5 and decline with code 0013. The slip shows the sum
        // with two decimals.
        var context = Pay(12.5m);

        var card = Card(context);
        Assert.StartsWith("4111****", card.Pan);
        Assert.Contains("Сума: 12.50 UAH", card.Receipt);
        // Merchant 1 is the DefaultMerchant setting's default, used while UseMerchants is off. The
        // terminal echoes merchantId into the slip.
        Assert.Contains("Мерчант: 1", card.Receipt);
        Assert.Contains($"RRN: {Rrn(context)}", card.Receipt);
        // The terminal draws RRNs from 100000000000 to 999999999999, so every RRN has exactly 12
        // digits.
        Assert.Matches("^[0-9]{12}$", Rrn(context));
    }

    [Fact]
    public void DeclinedPaymentFails()
    {
        // A zero sum fails the terminal's sum > 0 check. It answers with error false but response
        // code 0013, and the plug-in turns that refusal into PaymentError.
        var ex = Assert.Throws<PaymentActionFailedException>(() => Pay(0m));
        Assert.Equal(Resource.PaymentError, ex.Message);
    }

    [Fact]
    public void RefundAndCancelOfPaidOrderSendThePurchaseRrn()
    {
        var context = Pay(40m);
        // The purchase of 40 has 25 left after this return of 15 and 5 left after the cancel of
        // 20, and the last cancel of 5 uses it up exactly. Every call reuses context, so all send
        // the purchase RRN, and each refund's slip replaces the saved receipt.
        Return(15m, context);
        Assert.Contains("Вид операції: Повернення", Card(context).Receipt);
        Assert.Contains("Сума: 15.00 UAH", Card(context).Receipt);

        Return(20m, context, emergency: true, Guid.NewGuid());
        Assert.Contains("Сума: 20.00 UAH", Card(context).Receipt);

        // With no order the slip is printed.
        Return(5m, context, emergency: true);
        Assert.Contains("Сума: 5.00 UAH", printed.ToString());
    }

    [Fact]
    public void RefundTheTerminalRefusesGivesItsDescription()
    {
        var context = Pay(10m);
        // 10.01 is over the 10 left of the purchase, so the terminal refuses with a description
        // containing exceeds, which becomes the exception message.
        var ex = Assert.Throws<PaymentActionFailedException>(() => Return(10.01m, context));
        Assert.Contains("exceeds", ex.Message);

        // This RRN has twelve digits, so the plug-in sends it. The terminal never issues one below
        // 100000000000, so it is unknown there, and a refused refund prints nothing.
        ex = Assert.Throws<PaymentActionFailedException>(() => RefundWithoutOrder(1m, "000000000001"));
        Assert.Equal("Transaction with RRN 000000000001 not found", ex.Message);
        Assert.Empty(printed.ToString());
    }

    [Fact]
    public void RefundWithoutOrderPrintsTheSlip()
    {
        var rrn = Rrn(Pay(20m));
        // Pay's output is cleared so that only what the refund prints is checked.
        printed.GetStringBuilder().Clear();

        RefundWithoutOrder(5m, rrn);
        Assert.Contains("Вид операції: Повернення", printed.ToString());
        Assert.Contains("Сума: 5.00 UAH", printed.ToString());
    }

    [Theory]
    [InlineData("12345", true)]
    [InlineData("", false)]
    public void RefundWithoutOrderOfWrongOrNoRrnCallsNoTerminal(string typed, bool message)
    {
        // The message list lives on the shared OperationService and may still hold messages from
        // other tests.
        fixture.Operations.ErrorMessages.Clear();

        // An RRN sent to the terminal would be unknown to it and throw.
        RefundWithoutOrder(5m, typed);
        Assert.Empty(printed.ToString());
        // Five digits break the plug-in's length rule and give one front message: RRNMustConsist
        // formatted with 12, from Privat bank, shown for one minute. An empty entry gives no
        // message at all.
        if (message)
            Assert.Equal((string.Format(Resource.RRNMustConsist, 12), "Privat bank", TimeSpan.FromMinutes(1)), Assert.Single(fixture.Operations.ErrorMessages));
        else
            Assert.Empty(fixture.Operations.ErrorMessages);
    }
}
