/*
 * Exposes a log and the operation, integration and notification services as four read-only
 * properties.
 */
namespace Resto.Front.Api.PrivatBankPlugin.Interfaces
{
    internal interface IPluginContextWrapper
    {
        ILog Log { get; }
        IOperationService Operation { get; }
        IPluginIntegrationService Integration { get; }
        INotificationService Notification { get; }
    }
}
