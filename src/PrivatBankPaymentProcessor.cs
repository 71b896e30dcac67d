/*
 * Drives a card terminal through a shared client on PrivatBankPlugin. Pay sends a Purchase
 * request, while ReturnPayment, EmergencyCancelPayment and ReturnPaymentWithoutOrder send
 * ServiceRefund requests; each request is one JSON message with step 0, and the code blocks on the
 * task result to read the reply. The Response that Pay saves as rollback data is what
 * ReturnPayment later reads to get the RRN, so a refund of an order depends on that earlier call.
 * Terminal receipts are cached per order id in PrivatBankPlugin.Receipt and attached to the
 * payment, or printed at once when there is no order. Failures inside the try blocks leave as
 * PaymentActionFailedException with false as its second argument.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.PrivatBankPlugin.Extension;
using Resto.Front.Api.PrivatBankPlugin.Helpers;

namespace Resto.Front.Api.PrivatBankPlugin
{
    public class PrivatBankPaymentProcessor : IPaymentProcessor
    {
        #region Implementation of IPaymentProcessor

        public string PaymentSystemKey
        {
			get { return "PrivatBank"; }
		}

		public string PaymentSystemName
		{
			get { return "PrivatBank"; }
		}

		/// <summary>
		/// Nothing is collected before payment. Pay takes everything it needs from its own
		/// arguments and the terminal reply.
		/// </summary>
		public void CollectData(Guid orderId, Guid paymentTypeId, Data.Security.IUser cashier, IReceiptPrinter printer, UI.IViewManager viewManager,
			IPaymentDataContext context)
		{
		}

		public void Dispose()
		{
		}

		public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, Data.Organization.IPointOfSale pointOfSale,
			Data.Security.IUser cashier, IReceiptPrinter printer, UI.IViewManager viewManager, IPaymentDataContext context)
		{
			// An emergency cancel runs the same terminal refund as a normal return, so it needs
			// the same rollback data.
			ReturnPayment(sum, orderId, paymentTypeId, transactionId, pointOfSale, cashier, printer, viewManager, context);
		}

		public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, Data.Security.IUser cashier, IOperationService operationService, IReceiptPrinter printer, UI.IViewManager viewManager,
			IPaymentDataContext context)
		{
		}

		public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, Data.Security.IUser cashier, IOperationService operationService, IReceiptPrinter printer, UI.IViewManager viewManager,
			IPaymentDataContext context)
		{
			return false;
		}

		/// <summary>
		/// Charges sum on the terminal. On success it stores the whole Response as rollback data
		/// and, when the reply carries a receipt, caches the receipt and attaches card data to the
		/// payment context.
		/// </summary>
		public void Pay(decimal sum, Data.Orders.IOrder order, IPaymentItem paymentItem, Guid transactionId,
			Data.Organization.IPointOfSale pointOfSale, Data.Security.IUser cashier, IOperationService operations,
			IReceiptPrinter printer, UI.IViewManager viewManager, IPaymentDataContext context)
		{
            // The amount is sent as text with two decimals and a dot separator whatever the
            // machine culture, so 125.5 becomes "125.50". The discount is always empty.
            try
            {
                PluginContext.Log.DebugInfo("Start");

                // Start with step = 0.
                var request = new Request
                {
                    method = "Purchase",
                    step = 0,
                    @params = new RequestParams
                    {
                        amount = sum.ToString("F", CultureInfo.InvariantCulture),
                        discount = "",
                        merchantId = pointOfSale.GetMerchant().ToString()
                    }
                };

                // The connection flag is shared with the refund methods. A connect attempt is made
                // only while the flag is false, and once it is true it is not rechecked here.
                if (!PrivatBankPlugin.IsConnected)
                {
                    // .Result blocks the calling thread until the connect task finishes. A faulted
                    // task throws an AggregateException, which the general catch below converts.
                    PrivatBankPlugin.IsConnected = PrivatBankPlugin.Client.conn().Result;
                    if (!PrivatBankPlugin.IsConnected)
                    {
                        PluginContext.Log.DebugInfo("Fail to connect to terminal ( !PrivatBankPlugin.IsConnected )");
                        throw new PaymentActionFailedException(Res.Resource.FailedToConnectToTerminal, false);
                    }
                }
                PluginContext.Log.DebugInfo("Request obj", request);
                // The request is sent serialized with default settings. A null reply is treated as
                // a payment error and is not parsed.
                var data = PrivatBankPlugin.Client.processMsg(JsonConvert.SerializeObject(request)).Result;
                if (data == null)
                {
                    throw new PaymentActionFailedException(Res.Resource.PaymentError, false);
                }
                PluginContext.Log.DebugInfo("Data is", data);
                // Text that is not valid JSON makes DeserializeObject throw; the general catch
                // then rethrows it with the parser's message.
                var response = JsonConvert.DeserializeObject<Response>(data);
                // Check result.
                if (response == null)
                {
                    PluginContext.Log.DebugInfo("response == null");
                    throw new PaymentActionFailedException(Res.Resource.PaymentError, false);
                }

                // Success needs both a clear error flag and the response code "0000". Any other
                // code fails the payment with the generic payment error text.
                if (response.error || response.@params.ResponseCode != "0000")
                {
                    PluginContext.Log.DebugError("response.error || response.@params.responseCode != 0000");
                    throw new PaymentActionFailedException(Res.Resource.PaymentError, false);
                }

                // Everything is ok. Save data for further use.
                context.SetRollbackData(response);
                // Rollback data is set before this check, so a later refund can find the RRN even
                // when the reply has no receipt. Removing first keeps one cached receipt per order
                // if the same order is paid again. The receipt must be cached before
                // SaveCardPaymentAdditionalData runs, because that method reads it back by order
                // id.
                if (response.@params != null && response.@params.Receipt != null)
                {
                    PrivatBankPlugin.Receipt.Remove(order.Id);
                    PrivatBankPlugin.Receipt.Add(order.Id, response.@params.Receipt.GetDoc());
                    PluginPrivatHelpers.SaveCardPaymentAdditionalData(order.Id, context, response);
                }
            }
            catch (PaymentActionFailedException ex)
            {
                // The exception is rethrown as a new one with the same message, so its stack trace
                // survives only in the log.
                PluginContext.Log.DebugError("PaymentActionFailedException", ex);
                throw new PaymentActionFailedException(ex.Message, false);
            }
            catch (Exception ex)
            {
                // Any other exception, such as one from a blocked task or from JSON parsing, is
                // converted so callers see a single exception type.
                PluginContext.Log.DebugError("Exception", ex);
                throw new PaymentActionFailedException(ex.Message, false);
            }
            // Reached only on success, because both catch blocks always throw.
            PluginContext.Log.DebugInfo("Finished");
        }

        /// <summary>
        /// Refunds sum through ServiceRefund, using the RRN from the Response that Pay saved as
        /// rollback data. There is no prompt, so the RRN must come from that earlier payment.
        /// </summary>
        public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, Data.Organization.IPointOfSale pointOfSale,
			Data.Security.IUser cashier, IReceiptPrinter printer, UI.IViewManager viewManager, IPaymentDataContext context)
        {
            PluginContext.Log.DebugInfo("Started");
            try
            {

                // Reads the Response stored by Pay; its params supply the RRN for the refund
                // request.
                var rollbackData = context.GetRollbackData<Response>();
                PluginContext.Log.Info("Return " + orderId);

                // Start with step = 0.
                var request = new Request
                {
                    method = "ServiceRefund",
                    step = 0,
                    @params = new RequestParams
                    {
                        amount = sum.ToString("F", CultureInfo.InvariantCulture),
                        discount = "",
                        rrn = rollbackData.@params.Rrn
                    }
                };

                if (!PrivatBankPlugin.IsConnected)
                {
                    PrivatBankPlugin.IsConnected = PrivatBankPlugin.Client.conn().Result;
                    if (!PrivatBankPlugin.IsConnected)
                    {
                        throw new PaymentActionFailedException(Res.Resource.FailedToConnectToTerminal, false);
                    }
                }
                // This copy, with null fields left out, is only written to the log. The message
                // sent below is serialized again with default settings.
                var terminalRequest = JsonConvert.SerializeObject(request, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                PluginContext.Log.Info(terminalRequest);
                var data = PrivatBankPlugin.Client.processMsg(JsonConvert.SerializeObject(request)).Result;
                PluginContext.Log.Info(data);
                var response = JsonConvert.DeserializeObject<Response>(data);
                // Check result.
                if (response == null)
                {
                    PluginContext.Log.DebugError("response == null");
                    throw new PaymentActionFailedException(Res.Resource.ErrorWhenReturningTheOrder, false);
                }

                // Unlike Pay, this check ignores the response code. A refund fails on the error
                // flag or on any non-empty error description, and that description, when present,
                // becomes the message shown to the caller.
                if (response.error || !string.IsNullOrEmpty(response.errorDescription))
                {
                    PluginContext.Log.DebugInfo("response.error || !string.IsNullOrEmpty(response.errorDescription)", response.errorDescription);
                    throw new PaymentActionFailedException(response.errorDescription ?? Res.Resource.ErrorWhenReturningTheOrder, false);
                }

                // Everything is ok. Save data for further use; with no order, print the slip at once.
                if (orderId == null && response.@params?.Receipt != null)
                {
                    // Without an order there is no key to cache the receipt under, so the slip is
                    // printed at once instead.
                    printer.Print(new ReceiptSlip() { Doc = response.@params.Receipt.GetDoc() });
                }
                else if (response.@params != null && response.@params.Receipt != null)
                {
                    // This branch runs only with a non-null orderId. A null orderId with a receipt
                    // takes the print branch, and a null orderId without one fails both
                    // conditions, so Value cannot throw here.
                    PrivatBankPlugin.Receipt.Remove(orderId.Value);
                    PrivatBankPlugin.Receipt.Add(orderId.Value, response.@params.Receipt.GetDoc());
                    PluginPrivatHelpers.SaveCardPaymentAdditionalData(orderId.Value, context, response);
                }
            }
            catch (PaymentActionFailedException ex)
            {
                // The full exception text, including the stack trace, is logged before the
                // exception is rewrapped with only its message.
                PluginContext.Log.Error(ex.ToString());
                throw new PaymentActionFailedException(ex.Message, false);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.ToString());
                throw new PaymentActionFailedException(ex.Message, false);
            }
            PluginContext.Log.DebugInfo("Finished");
        }

        /// <summary>
        /// The silent emergency cancel, silent pay and silent return do nothing, and CanPaySilently
        /// returns false for every input.
        /// </summary>
        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
			Data.Organization.IPointOfSale pointOfSale, Data.Security.IUser cashier,
			IReceiptPrinter printer, IPaymentDataContext context)
		{
		}

		public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context)
		{
			return false;
		}

		/// <summary>
		/// Refunds a payment without stored rollback data. The cashier types the RRN, the terminal
		/// receives a ServiceRefund request, and any receipt is printed instead of cached.
		/// </summary>
		public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, Data.Organization.IPointOfSale pointOfSale,
			Data.Security.IUser cashier, IReceiptPrinter printer, UI.IViewManager viewManager)
		{
            try
            {
                PluginContext.Log.DebugInfo("Start");
                string rrn;
                // A cancelled prompt or an RRN of the wrong length ends the method quietly with no
                // exception. Only the length case shows an error message first.
                if (!PluginPrivatHelpers.TryGetRRN(cashier, viewManager, out rrn))
                {
                    return;
                }

                var request = new Request
                {
                    method = "ServiceRefund",
                    step = 0,
                    @params = new RequestParams
                    {
                        amount = sum.ToString("F", CultureInfo.InvariantCulture),
                        discount = "",
                        rrn = rrn
                    }
                };

                if (!PrivatBankPlugin.IsConnected)
                {
                    PrivatBankPlugin.IsConnected = PrivatBankPlugin.Client.conn().Result;
                    if (!PrivatBankPlugin.IsConnected)
                    {
                        throw new PaymentActionFailedException(Res.Resource.FailedToConnectToTerminal, false);
                    }
                }
                // As in ReturnPayment, the serialization that leaves out nulls is used only for
                // the log.
                var terminalRequest = JsonConvert.SerializeObject(request, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                PluginContext.Log.DebugInfo("request is:", terminalRequest);
                var data = PrivatBankPlugin.Client.processMsg(JsonConvert.SerializeObject(request)).Result;
                PluginContext.Log.DebugInfo("data is:", data);
                var response = JsonConvert.DeserializeObject<Response>(data);
                // Check result.
                if (response == null)
                {
                    PluginContext.Log.DebugError("response == null");
                    throw new PaymentActionFailedException(Res.Resource.ErrorWhenReturningTheOrder, false);
                }

                // The same failure rule as in ReturnPayment applies: either the error flag or a
                // non-empty description fails the refund.
                if (response.error || !string.IsNullOrEmpty(response.errorDescription))
                {
                    PluginContext.Log.DebugInfo("response.error || !string.IsNullOrEmpty(response.errorDescription)", response.errorDescription);
                    throw new PaymentActionFailedException(response.errorDescription ?? Res.Resource.ErrorWhenReturningTheOrder, false);
                }
                // Print result.                
                if (response.@params != null && response.@params.Receipt != null)
                {
                    PluginContext.Log.DebugInfo("Print start");
                    printer.Print(new ReceiptSlip()
                    {
                        Doc = response.@params.Receipt.GetDoc()
                    });
                    PluginContext.Log.DebugInfo("Print finished");
                }

            }
            catch (PaymentActionFailedException paymentActionFailedException)
            {
                PluginContext.Log.DebugError("PaymentActionFailedException", paymentActionFailedException);
                throw new PaymentActionFailedException(paymentActionFailedException.Message, false);
            }
            catch (Exception ex)
            {
                PluginContext.Log.DebugError("Exception", ex);
                throw new PaymentActionFailedException(ex.Message, false);
            }
            PluginContext.Log.DebugInfo("Finished");
		}

		public void PaySilently(decimal sum, Data.Orders.IOrder order, IPaymentItem paymentItem, Guid transactionId, Data.Organization.IPointOfSale pointOfSale,
			Data.Security.IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
		{
		}

		public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, Data.Organization.IPointOfSale pointOfSale,
			Data.Security.IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
		{
		}

		public void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, Data.Security.IUser cashier, IOperationService operationService, IReceiptPrinter printer, UI.IViewManager viewManager,
			IPaymentDataContext context)
		{
		}
        #endregion
    }
}
