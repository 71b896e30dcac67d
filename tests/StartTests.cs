/*
 * Checks the plug-in's life cycle without a terminal. Creating the plug-in registers one payment
 * system keyed PrivatBank, and disposing it removes that system. A payment to a port with no
 * listener fails with FailedToConnectToTerminal.
 */
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Host;
using Resto.Front.Api.PrivatBankPlugin;
using Resto.Front.Api.PrivatBankPlugin.Res;

namespace Tests;

public class StartTests
{
    [Fact]
    public void StartRegistersThePaymentSystemAndDisposeDropsIt()
    {
        var operations = Front.SetContext("Bar");
        var plugin = new PrivatBankPlugin();
        Assert.Equal("PrivatBank", Assert.Single(operations.PaymentSystems).PaymentSystemKey);

        plugin.Dispose();
        Assert.Empty(operations.PaymentSystems);
    }

    [Fact]
    public void PayWithNoTerminalFailsToConnect()
    {
        var operations = Front.SetContext("Bar");
        PrivatBankPlugin plugin;
        // The plug-in is created while Port holds a free port and is used after that scope, so the
        // test relies on the port read at creation.
        using (Front.Setting("Port", Front.FreePort()))
        {
            plugin = new PrivatBankPlugin();
        }
        using (plugin)
        {
            var pos = operations.GetHostTerminalPointsOfSale().First();
            var ex = Assert.Throws<PaymentActionFailedException>(() => operations.PaymentSystems[0].Pay(10m, new Order(), null, Guid.NewGuid(), pos,
                new User("Cashier"), operations, new ReceiptPrinter(TextWriter.Null), new ViewManager(TextReader.Null), new PaymentDataContext()));
            Assert.Equal(Resource.FailedToConnectToTerminal, ex.Message);
        }
    }
}
