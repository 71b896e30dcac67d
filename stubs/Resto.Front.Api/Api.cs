// Stand-in of the front program's plug-in API (Resto.Front.Api): the front is not here, so this
// holds only the types and members that the plug-in uses, written from its calls.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>What the front hands its plug-ins; the front sets it before it creates them.</summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
        public static INotificationService Notifications { get; set; }
    }

    /// <summary>A plug-in class the front creates; disposing it stops the plug-in.</summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void InfoFormat(string format, params object[] args);
        void Warn(string message);
        void Error(string message);
    }

    public interface IOperationService
    {
        /// <summary>Adds a payment system to the front; disposing the result removes it.</summary>
        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor);
        IEnumerable<IPointOfSale> GetHostTerminalPointsOfSale();
        /// <summary>Shows an error message on the front's screen for the given time.</summary>
        void AddErrorMessage(string message, string source, TimeSpan duration);
    }

    public interface IPluginIntegrationService
    {
    }

    public interface INotificationService
    {
    }

    public interface IReceiptPrinter
    {
        void Print(ReceiptSlip slip);
    }

    /// <summary>A payment type the front offers; the front calls it to pay and to refund.</summary>
    public interface IPaymentProcessor : IDisposable
    {
        string PaymentSystemKey { get; }
        string PaymentSystemName { get; }
        void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IOperationService operations, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager);
        bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context);
        void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);
        void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);
        void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);
    }
}

namespace Resto.Front.Api.Extensions
{
    public static class PaymentDataContextExtensions
    {
        /// <summary>The rollback data that the payment stored, as the type it was stored with.</summary>
        public static T GetRollbackData<T>(this IPaymentDataContext context)
        {
            return (T)context.GetRollbackData();
        }
    }
}

namespace Resto.Front.Api.Exceptions
{
    /// <summary>Thrown by a payment processor to show the cashier why a payment action failed.</summary>
    public class PaymentActionFailedException : Exception
    {
        public bool CanRetry { get; }

        public PaymentActionFailedException(string message, bool canRetry) : base(message)
        {
            CanRetry = canRetry;
        }
    }
}

namespace Resto.Front.Api.Data.Cheques
{
    /// <summary>A slip for the receipt printer; Doc holds one element a line.</summary>
    public class ReceiptSlip
    {
        public XElement Doc { get; set; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public interface IOrder
    {
        Guid Id { get; }
    }

    public interface IPaymentItem
    {
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface IPointOfSale
    {
        Guid Id { get; }
        string Name { get; }
        IConception Conception { get; }
    }

    public interface IConception
    {
        string Name { get; }
        string Code { get; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    /// <summary>What the front keeps for one payment: data for its rollback and data shown with it.</summary>
    public interface IPaymentDataContext
    {
        void SetRollbackData(object data);
        object GetRollbackData();
        void SetCustomData(string data);
    }

    /// <summary>Card data kept with a card payment item.</summary>
    public class CardPaymentItemAdditionalData
    {
        public string Pan { get; }
        public string Receipt { get; }

        public CardPaymentItemAdditionalData(string pan, string receipt)
        {
            Pan = pan;
            Receipt = receipt;
        }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface IUser
    {
        string Name { get; }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        /// <summary>Shows the on-screen keyboard; returns what the cashier typed, or null or empty when cancelled.</summary>
        string ShowKeyboard(string caption, string initialText, bool isMultiline, int maxLength);
    }
}
