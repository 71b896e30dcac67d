/*
 * Supports the payment processor in two ways: it attaches the cached terminal receipt and the card
 * number to a payment context, and it prompts the cashier for an RRN before a refund without an
 * order.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.PrivatBankPlugin.Extension;
using Resto.Front.Api.PrivatBankPlugin.Res;

namespace Resto.Front.Api.PrivatBankPlugin.Helpers
{
    sealed class PluginPrivatHelpers
    {
        /// <summary>
        /// Сохранение замаскированного номера карты и чека для дальнейшего использования.
        /// </summary>
        /// <param name="orderId">Id заказа</param>
        /// <param name="context">Контекст</param>
        /// <param name="response">Ответ, полученный от банка</param>
        internal static void SaveCardPaymentAdditionalData(Guid orderId, IPaymentDataContext context, Response response)
        {
            PluginContext.Log.DebugInfo($"Start order is {orderId}, response is", response);
            // Reads the receipt that the caller cached under orderId, so that entry must be added
            // before this call.
            var receipt = JsonConvert.SerializeObject(PrivatBankPlugin.Receipt[orderId]);
            var customData = JsonConvert.SerializeObject(new CardPaymentItemAdditionalData(response.@params.Pan, receipt));
            // With a null context nothing is stored.
            context?.SetCustomData(customData);
        }

        #region Helper Methods

        internal static bool TryGetRRN(Resto.Front.Api.Data.Security.IUser cashier, Resto.Front.Api.UI.IViewManager viewManager, out string rrn)
        {
            var rrnLength = 12;
            // The keyboard limits input to 12 characters. An empty or null result is treated as
            // the cashier cancelling.
            rrn = viewManager.ShowKeyboard(Resource.EnterRRNMakeRefund, "", true, rrnLength);
            if (string.IsNullOrEmpty(rrn))
            {
                PluginContext.Log.Info($"Return canceled by user {cashier.Name}");
                return false;
            }

            // Only the length is checked, not whether each character is a digit. For example, a
            // 10-character entry fails with an error message shown for one minute.
            if (rrn.Length != rrnLength)
            {
                PluginContext.Operations.AddErrorMessage(string.Format(Resource.RRNMustConsist, rrnLength), "Privat bank", TimeSpan.FromMinutes(1));
                PluginContext.Log.DebugError($"RRN must consist of {rrnLength} numbers");
                return false;
            }

            return true;
        }
        #endregion Helper Methods
    }
}
