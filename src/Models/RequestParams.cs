/*
 * Builds the "params" object of a request, formatting the amount as invariant text; null amount,
 * discount and rrn are left out of the JSON, while merchantId is always written, as null if unset.
 */
using System.Globalization;
using Newtonsoft.Json;

namespace Resto.Front.Api.PrivatBankPlugin.Models
{
    internal class RequestParams
    {
        [JsonProperty(PropertyName = "amount", NullValueHandling = NullValueHandling.Ignore)]
        public string Amount { get; private set; }

        [JsonProperty(PropertyName = "discount", NullValueHandling = NullValueHandling.Ignore)]
        public string Discount { get; private set; }

        /// <summary>
        /// Include overrides any serializer-wide setting that would drop nulls, so the key stays
        /// present.
        /// </summary>
        [JsonProperty(PropertyName = "merchantId", NullValueHandling = NullValueHandling.Include)]
        public string MerchantId { get; private set; }

        [JsonProperty(PropertyName = "rrn", NullValueHandling = NullValueHandling.Ignore)]
        public string Rrn { get; private set; }

        [JsonConstructor]
        private RequestParams(string amount, string discount, string merchantId, string rrn)
        {
            Amount = amount;
            Discount = discount;
            MerchantId = merchantId;
            Rrn = rrn;
        }

        /// <summary>
        /// A null amount stays null and so drops out; Create(null, null, null, null) serializes to
        /// {"merchantId":null}.
        /// </summary>
        internal static RequestParams Create(decimal? amount, string discount, string merchantId, string rrn)
        {
            string amountValue = null;

            if (amount != null)
            {
                // "F" writes two decimals with a dot whatever the machine's culture, so 12.5m
                // becomes "12.50".
                amountValue = amount.Value.ToString("F", CultureInfo.InvariantCulture);
            }

            return new RequestParams(amountValue, discount, merchantId, rrn);
        }
    }
}
