/*
 * Holds the detail fields of a reply, each kept as the raw string from the JSON. Deserialization
 * goes through the marked constructor, which Newtonsoft fills by matching each key to a parameter
 * name; keys absent from the JSON leave their fields null. Because parsing runs with
 * MissingMemberHandling.Error, every key a reply may carry needs a property here, or the whole
 * reply fails to parse.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.PrivatBankPlugin.Models
{
    public class ResponseParams
    {
        /// <summary>
        /// Amount and discount come back as text; StringExtension.ToDecimalInvariant can turn them
        /// into numbers, reading "12,50" or "12.50" as 12.50 and anything unparsable as 0.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public string Amount { get; set; }

        [JsonProperty(PropertyName = "approvalCode")]
        public string ApprovalCode { get; set; }

        [JsonProperty(PropertyName = "captureReference")]
        public string CaptureReference { get; set; }

        [JsonProperty(PropertyName = "cardExpiryDate")]
        public string CardExpiryDate { get; set; }

        [JsonProperty(PropertyName = "cardHolderName")]
        public string CardHolderName { get; set; }

        /// <summary>
        /// Date and time arrive as separate strings and are not parsed here, so their format is
        /// whatever the sender wrote.
        /// </summary>
        [JsonProperty(PropertyName = "date")]
        public string Date { get; set; }

        [JsonProperty(PropertyName = "discount")]
        public string Discount { get; set; }

        [JsonProperty(PropertyName = "hstFld63Sf89")]
        public string HstFld63Sf89 { get; set; }

        [JsonProperty(PropertyName = "invoiceNumber")]
        public string InvoiceNumber { get; set; }

        [JsonProperty(PropertyName = "issuerName")]
        public string IssuerName { get; set; }

        [JsonProperty(PropertyName = "merchant")]
        public string Merchant { get; set; }

        [JsonProperty(PropertyName = "pan")]
        public string Pan { get; set; }

        [JsonProperty(PropertyName = "posConditionCode")]
        public string PosConditionCode { get; set; }

        [JsonProperty(PropertyName = "posEntryMode")]
        public string PosEntryMode { get; set; }

        [JsonProperty(PropertyName = "processingCode")]
        public string ProcessingCode { get; set; }

        /// <summary>
        /// Receipt is a single string; any line breaks it holds are kept as they arrive from JSON
        /// escapes.
        /// </summary>
        [JsonProperty(PropertyName = "receipt")]
        public string Receipt { get; set; }

        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }

        /// <summary>
        /// Uses the same "rrn" key name that RequestParams sends, so a value read from a reply can
        /// be passed back to RequestParams.Create unchanged as a string.
        /// </summary>
        [JsonProperty(PropertyName = "rrn")]
        public string Rrn { get; set; }

        [JsonProperty(PropertyName = "rrnExt")]
        public string RrnExt { get; set; }

        [JsonProperty(PropertyName = "terminalId")]
        public string TerminalId { get; set; }

        [JsonProperty(PropertyName = "time")]
        public string Time { get; set; }

        [JsonProperty(PropertyName = "track1")]
        public string Track1 { get; set; }

        [JsonProperty(PropertyName = "trnStatus")]
        public string TrnStatus { get; set; }

        [JsonProperty(PropertyName = "adv")]
        public string Adv { get; set; }

        [JsonProperty(PropertyName = "adv2p")]
        public string Adv2p { get; set; }

        [JsonProperty(PropertyName = "bankAcquirer")]
        public string BankAcquirer { get; set; }

        [JsonProperty(PropertyName = "paymentSystem")]
        public string PaymentSystem { get; set; }

        [JsonProperty(PropertyName = "subMerchant")]
        public string SubMerchant { get; set; }

        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "signVerif")]
        public string SignVerif { get; set; }

        [JsonProperty(PropertyName = "txnType")]
        public string TxnType { get; set; }

        /// <summary>
        /// Newtonsoft matches JSON keys to these parameters by name, ignoring case; a key with a
        /// property but no parameter would still be set through the public setter after
        /// construction, and a parameter with no matching key receives null.
        /// </summary>
        [JsonConstructor]
        private ResponseParams(string amount, string approvalCode, string captureReference,
                               string cardExpiryDate, string cardHolderName, string date,
                               string discount, string hstFld63Sf89, string invoiceNumber,
                               string issuerName, string merchant, string pan,
                               string posConditionCode, string posEntryMode, string processingCode,
                               string receipt, string responseCode, string rrn,
                               string rrnExt, string terminalId, string time,
                               string track1, string trnStatus, string adv,
                               string adv2p, string bankAcquirer, string paymentSystem,
                               string subMerchant, string code, string signVerif,
                               string txnType)
        {
            // Plain copies with no checks or trimming, so empty strings and nulls pass through as
            // sent.
            Amount = amount;
            ApprovalCode = approvalCode;
            CaptureReference = captureReference;
            CardExpiryDate = cardExpiryDate;
            CardHolderName = cardHolderName;
            Date = date;
            Discount = discount;
            HstFld63Sf89 = hstFld63Sf89;
            InvoiceNumber = invoiceNumber;
            IssuerName = issuerName;
            Merchant = merchant;
            Pan = pan;
            PosConditionCode = posConditionCode;
            PosEntryMode = posEntryMode;
            ProcessingCode = processingCode;
            Receipt = receipt;
            ResponseCode = responseCode;
            Rrn = rrn;
            RrnExt = rrnExt;
            TerminalId = terminalId;
            Time = time;
            Track1 = track1;
            TrnStatus = trnStatus;
            Adv = adv;
            Adv2p = adv2p;
            BankAcquirer = bankAcquirer;
            PaymentSystem = paymentSystem;
            SubMerchant = subMerchant;
            Code = code;
            SignVerif = signVerif;
            TxnType = txnType;
        }

        /// <summary>
        /// Lets code build an empty instance and set only the fields it needs; Newtonsoft ignores
        /// it because of the marked constructor.
        /// </summary>
        public ResponseParams() { }
    }
}
