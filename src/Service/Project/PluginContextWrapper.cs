/*
 * Passes the static PluginContext's log, operations, integration and notification services through
 * IPluginContextWrapper, reading PluginContext on every access; each property is virtual, so a
 * subclass can override it.
 */
using Resto.Front.Api.PrivatBankPlugin.Interfaces;

namespace Resto.Front.Api.PrivatBankPlugin.Service.Project
{
    internal class PluginContextWrapper : IPluginContextWrapper
    {
        public virtual ILog Log => PluginContext.Log;
        public virtual IOperationService Operation => PluginContext.Operations;
        public virtual IPluginIntegrationService Integration => PluginContext.Integration;
        public virtual INotificationService Notification => PluginContext.Notifications;
    }
}
