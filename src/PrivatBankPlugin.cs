using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Xml.Linq;
using Resto.Front.Api.PrivatBankPlugin.Service.Project;
using Resto.Front.Api.PrivatBankPlugin.Service.Project.Validators;

namespace Resto.Front.Api.PrivatBankPlugin
{
    /// <summary>
    /// The class the front creates: it connects the terminal client and registers the card payment
    /// processor. Disposing it removes the processor and closes the terminal connection.
    /// </summary>
    public sealed class PrivatBankPlugin : IFrontPlugin
    {
        public static WsClient Client;
        public static bool IsConnected;
        /// <summary>The last terminal slip of each order, by order id.</summary>
        public static readonly Dictionary<Guid, XElement> Receipt = new Dictionary<Guid, XElement>();

        private readonly IDisposable paymentSystem;

        public PrivatBankPlugin()
        {
            if (!LicenseValidator.IsLicenseValid())
            {
                PluginContext.Log.Error("License is not valid, the plugin is not started");
                return;
            }
            var settings = new SettingsService();
            Client = new WsClient($"ws://{settings.Ip}:{settings.Port}");
            IsConnected = false;
            Extensions.FillMerchants();
            paymentSystem = PluginContext.Operations.RegisterPaymentSystem(new PrivatBankPaymentProcessor());
        }

        public void Dispose()
        {
            paymentSystem?.Dispose();
            Client?.closeConn(WebSocketCloseStatus.NormalClosure, "Plugin stopped");
        }
    }
}
