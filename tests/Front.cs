using System.Net;
using System.Net.Sockets;
using Resto.Front.Api;
using Resto.Front.Api.Host;
using Resto.Front.Api.PrivatBankPlugin.Properties;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>Does the front's part for the tests: hands the plug-in its context and settings.</summary>
static class Front
{
    public static OperationService SetContext(params string[] pointsOfSale)
    {
        var operations = new OperationService(pointsOfSale);
        PluginContext.Log = new TextLog(TextWriter.Null);
        PluginContext.Operations = operations;
        return operations;
    }

    /// <summary>Sets one of the plug-in's settings until the result is disposed.</summary>
    public static IDisposable Setting(string name, object value)
    {
        var old = Settings.Default[name];
        Settings.Default[name] = value;
        return new Restore(() => Settings.Default[name] = old);
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private sealed class Restore(Action restore) : IDisposable
    {
        public void Dispose() => restore();
    }
}
